/*
 * Edits one row of Groups: a name and the "Mark to send" flag. Save stores the flag as the text
 * "1" or "0", the same form Form1 compares against when it labels the tabs and picks the groups to
 * send.
 */
namespace TabbedMailer
{
    using System;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using System.ComponentModel;

    public class AddEditrGroup : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        private string groupId;
        private string groupName;
        private string groupActive;
        private IContainer components;
        private TextBox textBox1;
        private Button button1;
        private Button button2;
        private CheckBox checkBox1;
        private Label label1;
        private PictureBox pictureBox1;

        public AddEditrGroup(Form1 mainForm, string groupId)
        {
            this.mainForm = mainForm;
            this.connection = Sql.Open(this, this.connectionString = mainForm.DbConnection.ConnectionString);
            this.groupId = groupId;
            DialogLayout.Dialog(this, "Group", new[] { this.button1 = DialogLayout.Button("OK", this.Save), this.button2 = DialogLayout.Button("Cancel", null) },
                "Name", this.textBox1 = new TextBox(), string.Empty, this.checkBox1 = new CheckBox { Text = "Mark to send" });
            Sql.Load(this.connection, "SELECT Name, Active FROM Groups WHERE Id = @0", groupId, this.textBox1, this.checkBox1);
        }

        private void Save(object sender, EventArgs e)
        {
            this.groupName = this.textBox1.Text.Trim();
            // Kept as text because the Active column has no declared type: SQLite would store an
            // integer 1 as a number, which matches neither the '1' in the sending query nor
            // Equals("1") in Form1.LoadLists.
            this.groupActive = this.checkBox1.Checked ? "1" : "0";
            DialogLayout.Accept(this, this.groupName == string.Empty ? "Enter the group's name." : null, () => Sql.Save(this.connection, "Groups", this.groupId, "Name, Active", this.groupName, this.groupActive));
        }
    }
}
