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
    public class AddEditMessage : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        private string messageId;
        private IContainer components;
        private Button button1;
        private Button button2;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private TextBox textBox1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private C1.Win.C1Editor.C1Editor c1Editor1;
        private TabPage tabPage2;
        private TextBox textBox2;
        private Button button3;
        private Label label1;
        private Label label2;
        private Label label3;
        private Button button4;
        private Button button5;
        /// <summary>
        /// Each editor tool strip is a separate control and acts only on the editor it is attached
        /// to.
        /// </summary>
        private C1.Win.C1Editor.ToolStrips.C1EditorToolStripMain c1EditorToolStripMain1;
        private C1.Win.C1Editor.ToolStrips.C1EditorToolStripObjects c1EditorToolStripObjects1;
        private C1.Win.C1Editor.ToolStrips.C1EditorToolStripStyle c1EditorToolStripStyle1;
        private C1.Win.C1Editor.ToolStrips.C1EditorToolStripTable c1EditorToolStripTable1;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private SplitContainer splitContainer3;
        private SplitContainer splitContainer4;
        private ComboBox comboBox3;
        private Label label4;
        private Label label5;
        private ComboBox comboBox4;
    }
}
