/*
 * Edits one row of Exclusions: an address and the group it applies to. Form1's sending query skips
 * an address while an active exclusion with the same e-mail exists, compared case-insensitively,
 * whose GroupId is 0 or the address's own group.
 */
namespace TabbedMailer
{
    using System;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using System.ComponentModel;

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

        public AddEmailExclusion(Form1 mainForm, string exclusionId)
        {
            this.mainForm = mainForm;
            this.connection = Sql.Open(this, this.connectionString = mainForm.DbConnection.ConnectionString);
            this.exclusionId = exclusionId;
            DialogLayout.Dialog(this, "Exclusion", new[] { this.button1 = DialogLayout.Button("OK", this.Save), this.button2 = DialogLayout.Button("Cancel", null) },
                "E-mail", this.textBox1 = new TextBox(), "For", this.comboBox1 = new ComboBox());
            // The leading row with Id 0 applies to every group; Form1 lists it as "(all groups)"
            // because its LEFT JOIN finds no group for it.
            Sql.Bind(this.comboBox1, Sql.Table(this.connection, "SELECT 0 Id, '(all groups)' Name UNION ALL SELECT Id, Name FROM Groups"));
            Sql.Load(this.connection, "SELECT Email, GroupId FROM Exclusions WHERE Id = @0", exclusionId, this.textBox1, this.comboBox1);
        }

        private void Save(object sender, EventArgs e)
        {
            string email = this.textBox1.Text.Trim();
            // The trimmed address must pass IsEmail; the GroupId saved is the id of the selected
            // entry, 0 for all groups.
            DialogLayout.Accept(this, Form1.IsEmail(email) ? null : "Enter a valid e-mail address.", () => Sql.Save(this.connection, "Exclusions", this.exclusionId, "Email, GroupId", email, this.comboBox1.SelectedValue));
        }
    }
}
