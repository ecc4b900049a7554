/*
 * Edits a row of Messages: subject, sending account, signature, an HTML body from the C1 editor
 * and a plain text body. The two save buttons write the same columns and differ only in Draft: 0
 * for the "Messages to send" tab and 1 for Drafts. The account and signature lists each start with
 * an entry of id 0, which Form1's sending code treats as no fixed account and no signature.
 */
namespace TabbedMailer
{
    using System;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using System.ComponentModel;

    public class AddEditMessage : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        /// <summary>
        /// Id of the edited message, or null when "New message" opens the dialog.
        /// </summary>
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

        public AddEditMessage(Form1 mainForm, string messageId)
        {
            this.mainForm = mainForm;
            this.connection = Sql.Open(this, this.connectionString = mainForm.DbConnection.ConnectionString);
            this.messageId = messageId;
            // Save passes Draft 0, so the message can be sent. Save as draft passes 1, which keeps
            // the message out of sending until "Move to messages" sets Draft to 0.
            DialogLayout.Dialog(this, "Message", new[] { this.button1 = DialogLayout.Button("Save", (sender, e) => this.Save(0)), this.button2 = DialogLayout.Button("Cancel", null), this.button3 = DialogLayout.Button("Save as draft", (sender, e) => this.Save(1)) },
                "Subject", this.textBox1 = new TextBox(), "Account", this.comboBox1 = new ComboBox(),
                "Signature", this.comboBox2 = new ComboBox(), "HTML body", this.c1Editor1 = new C1.Win.C1Editor.C1Editor { Height = 150 },
                "Text body", this.textBox2 = new TextBox { Multiline = true, AcceptsReturn = true, Height = 120 });
            // The row with Id 0 comes first; auto-assigned Accounts ids start at 1, so in
            // Form1.Send such a message falls back to taking the active accounts in turn.
            Sql.Bind(this.comboBox1, Sql.Table(this.connection, "SELECT 0 Id, '(active accounts in turn)' Name UNION ALL SELECT Id, Name FROM Accounts"));
            // Signature id 0 finds no row in Form1's LEFT JOIN, so both signature parts come out
            // as empty text.
            Sql.Bind(this.comboBox2, Sql.Table(this.connection, "SELECT 0 Id, '(none)' Name UNION ALL SELECT Id, Name FROM Signatures"));
            // Subject goes to the text box, AccountId and SignatureId to the two combo boxes, Html
            // to the editor and Body to the multiline box.
            Sql.Load(this.connection, "SELECT Subject, AccountId, SignatureId, Html, Body FROM Messages WHERE Id = @0", messageId, this.textBox1, this.comboBox1, this.comboBox2, this.c1Editor1, this.textBox2);
        }

        private void Save(int draft)
        {
            // Only the subject is checked, and it is stored trimmed; the combo boxes store their
            // SelectedValue ids, e.g. 0 for "(none)".
            DialogLayout.Accept(this, this.textBox1.Text.Trim() == string.Empty ? "Enter the subject." : null, () => Sql.Save(this.connection, "Messages", this.messageId,
                "Subject, AccountId, SignatureId, Html, Body, Draft", this.textBox1.Text.Trim(), this.comboBox1.SelectedValue, this.comboBox2.SelectedValue, this.c1Editor1.Text, this.textBox2.Text, draft));
        }
    }
}
