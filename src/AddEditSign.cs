/*
 * Edits one row of Signatures, which holds a name, a plain text body and an HTML body. The
 * constructor loads the row for the given id into the three controls. OK copies them into fields
 * and saves them under the same id once the name is non-empty.
 */
namespace TabbedMailer
{
    using System;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using C1.Win.C1Editor;
    using System.ComponentModel;

    public class AddEditSign : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        /// <summary>
        /// Row id, or null when "New signature" opens the dialog.
        /// </summary>
        private string signatureId;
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

        public AddEditSign(Form1 mainForm, string signatureId)
        {
            this.mainForm = mainForm;
            this.connection = Sql.Open(this, this.connectionString = mainForm.DbConnection.ConnectionString);
            this.signatureId = signatureId;
            DialogLayout.Dialog(this, "Signature", new[] { this.button1 = DialogLayout.Button("OK", this.Save), this.button2 = DialogLayout.Button("Cancel", null) },
                "Name", this.textBox1 = new TextBox(), "Text", this.textBox2 = new TextBox { Multiline = true, AcceptsReturn = true, Height = 100 },
                "HTML", this.c1Editor1 = new C1Editor { Height = 100 });
            // The controls follow the selected columns: Body goes to the text box and Html to the
            // editor.
            Sql.Load(this.connection, "SELECT Name, Body, Html FROM Signatures WHERE Id = @0", signatureId, this.textBox1, this.textBox2, this.c1Editor1);
        }

        private void Save(object sender, EventArgs e)
        {
            // The name is trimmed before the check, so a name made only of spaces counts as empty.
            this.signatureName = this.textBox1.Text.Trim();
            this.signatureText = this.textBox2.Text;
            this.signatureHtml = this.c1Editor1.Text;
            // Both bodies are saved as typed; when sending, Form1 appends Body to plain text
            // messages and Html to HTML ones.
            DialogLayout.Accept(this, this.signatureName == string.Empty ? "Enter the signature's name." : null, () => Sql.Save(this.connection, "Signatures", this.signatureId, "Name, Body, Html", this.signatureName, this.signatureText, this.signatureHtml));
        }
    }
}
