namespace TabbedMailer
{
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using System.ComponentModel;

    /// <summary>
    /// Keeps its own SQLite connection and connection string, and holds a reference to the main
    /// form.
    /// </summary>
    public class AddEditrGroup : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        private string groupId;
        private string groupName;
        /// <summary>
        /// The active flag is a string, not a bool, so it must be compared as text.
        /// </summary>
        private string groupActive;
        private IContainer components;
        private TextBox textBox1;
        private Button button1;
        private Button button2;
        private CheckBox checkBox1;
        private Label label1;
        private PictureBox pictureBox1;
    }
}
