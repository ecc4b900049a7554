namespace TabbedMailer
{
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using C1.Win.C1Editor;
    using System.ComponentModel;

    /// <summary>
    /// Keeps its own SQLite connection and connection string, and holds a reference to the main
    /// form.
    /// </summary>
    public class AddEditSign : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        private string signatureId;
        /// <summary>
        /// Name, plain text and HTML are separate fields, so the text and HTML forms are two values
        /// that can differ.
        /// </summary>
        private string signatureName;
        private string signatureText;
        private string signatureHtml;
        private IContainer components;
        private TextBox textBox1;
        private TextBox textBox2;
        private Button button1;
        private Button button2;
        private C1Editor c1Editor1;
        private C1.Win.C1Editor.ToolStrips.C1EditorToolStripMain c1EditorToolStripMain1;
        private Label label1;
        private Label label2;
        private Label label3;
        private C1.Win.C1Editor.ToolStrips.C1EditorToolStripObjects c1EditorToolStripObjects1;
        private C1.Win.C1Editor.ToolStrips.C1EditorToolStripStyle c1EditorToolStripStyle1;
        private C1.Win.C1Editor.ToolStrips.C1EditorToolStripTable c1EditorToolStripTable1;
        private PictureBox pictureBox1;
    }
}
