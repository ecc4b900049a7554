namespace TabbedMailer
{
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using System.Security;
    using System.Threading;
    using System.ComponentModel;

    /// <summary>
    /// Keeps its own SQLite connection and connection string, and holds a reference to the main
    /// form.
    /// </summary>
    public class AddEditAccount : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        private string accountId;
        /// <summary>
        /// WinForms controls belong to the thread that created them, so code on this thread has to
        /// reach the form's controls through Invoke or BeginInvoke.
        /// </summary>
        private Thread workerThread;
        private IContainer components;
        private Button button1;
        private Button button2;
        private Label label1;
        private TextBox textBox1;
        private TextBox textBox2;
        private Label label2;
        private TextBox textBox3;
        private Label label3;
        private TextBox textBox4;
        private Label label4;
        private TextBox textBox5;
        private Label label5;
        private TextBox textBox6;
        private Label label6;
        private Label label7;
        private Label label8;
        private CheckBox checkBox1;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private Label label9;
        private TextBox textBox7;
        private Label label10;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Button button3;
        private Label label11;
        private TextBox textBox8;
        private Label label12;
        private PictureBox pictureBox1;
        private GroupBox groupBox1;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private ComboBox comboBox3;
        private Label label13;

        /// <summary>
        /// A named delegate type is declared because Control.Invoke takes a Delegate, and a lambda
        /// or method group has no delegate type by itself.
        /// </summary>
        public delegate void GenerateButtonCallback();
    }
}
