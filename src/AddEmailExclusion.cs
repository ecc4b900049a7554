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
    public class AddEmailExclusion : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        private string exclusionId;
        private IContainer components;
        private Label label1;
        private Label label2;
        private TextBox textBox1;
        private ComboBox comboBox1;
        private Button button1;
        private Button button2;
        private PictureBox pictureBox1;
    }
}
