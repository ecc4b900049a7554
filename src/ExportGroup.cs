using System.Windows.Forms;
using System.Data.SQLite;
using System.Windows;
using System.ComponentModel;

namespace TabbedMailer
{
    /// <summary>
    /// Keeps its own SQLite connection and connection string, and holds a reference to the main
    /// form.
    /// </summary>
    public class ExportGroup : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        private string groupId;
        private IContainer components;
        private Label label1;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private GroupBox groupBox1;
        private CheckBox checkBox1;
        private Button button1;
        private Button button2;
        /// <summary>
        /// This is internal rather than private, so other types in the assembly can read or set it
        /// directly.
        /// </summary>
        internal ComboBox FormatComboBox;
        private TextBox textBox1;
        private SaveFileDialog saveFileDialog1;
        private Label label2;
        private Label label3;
        private Label label4;
        private ComboBox comboBox1;
        private Label label5;
        private Label label6;
        private Panel panel1;
        private PictureBox pictureBox1;

        /// <summary>
        /// Named delegate types let these calls go through Control.Invoke from a thread other than
        /// the UI thread.
        /// </summary>
        public delegate void LabelAllActiveCallback(string EmailAddress);

        public delegate void LabelIsActiveCallback(string EmailAddress);

        public delegate void MakeButtonActiveCallback();

        public delegate void MakeSignCallback(string SignName);
    }
}
