/*
 * Edits one address row of the Emails table inside a given group. Eleven text boxes map one to one
 * onto Name followed by the ten columns of Form1.EmailFields. Boxes returns them in that order,
 * and both the load and the save rely on it. OK trims and checks the e-mail text, then saves all
 * eleven values with the group id appended as GroupId.
 */
namespace TabbedMailer
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using System.ComponentModel;

    public class AddEditEmail : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        /// <summary>
        /// Row id, or null when the "New address" link opens the dialog.
        /// </summary>
        private string emailId;
        /// <summary>
        /// Id of the group tab that opened the dialog, kept as text; it is written into GroupId on
        /// every save, edits included.
        /// </summary>
        private string groupId;
        private IContainer components;
        private Label label1;
        private TextBox textBox1;
        private Panel panel1;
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
        private TextBox textBox7;
        private Label label7;
        private TextBox textBox8;
        private Label label8;
        private TextBox textBox9;
        private Label label9;
        private TextBox textBox10;
        private Label label10;
        private TextBox textBox11;
        private Label label11;
        private SplitContainer splitContainer1;
        private Button button1;
        private Button button2;
        private Label label12;
        private TextBox textBox12;
        private Label label13;
        private TextBox textBox13;
        private Label label14;
        private TextBox textBox14;
        private Label label15;
        private TextBox textBox15;
        private Label label16;
        private TextBox textBox16;
        private TextBox textBox17;
        private Label label17;
        private TextBox textBox18;
        private Label label18;
        private Label label19;
        private PictureBox pictureBox1;

        public AddEditEmail(Form1 mainForm, string emailId, string groupId)
        {
            this.mainForm = mainForm;
            this.connection = Sql.Open(this, this.connectionString = mainForm.DbConnection.ConnectionString);
            this.emailId = emailId;
            this.groupId = groupId;
            DialogLayout.Dialog(this, "Address", new[] { this.button1 = DialogLayout.Button("OK", this.Save), this.button2 = DialogLayout.Button("Cancel", null) },
                "Name", this.textBox1 = new TextBox(), "E-mail", this.textBox2 = new TextBox(),
                "City", this.textBox3 = new TextBox(), "City code", this.textBox4 = new TextBox(),
                "Country", this.textBox5 = new TextBox(), "Street", this.textBox6 = new TextBox(),
                "Phone", this.textBox7 = new TextBox(), "Relation", this.textBox8 = new TextBox(),
                "Zodiac", this.textBox9 = new TextBox(), "Birth", this.textBox10 = new TextBox(),
                "Entry", this.textBox11 = new TextBox());
            // Selects Name plus the EmailFields columns so that the column order matches Boxes.
            Sql.Load(this.connection, "SELECT Name, " + Form1.EmailFields + " FROM Emails WHERE Id = @0", emailId, this.Boxes());
        }

        /// <summary>
        /// Returns the boxes in the column order of "Name, " + EmailFields; a field added to
        /// EmailFields needs a box at the same place here, or the load and the save shift their
        /// values.
        /// </summary>
        private TextBox[] Boxes()
        {
            return new[] { this.textBox1, this.textBox2, this.textBox3, this.textBox4, this.textBox5, this.textBox6, this.textBox7, this.textBox8, this.textBox9, this.textBox10, this.textBox11 };
        }

        private void Save(object sender, EventArgs e)
        {
            // The trimmed text is written back into the box, so the saved value and the shown
            // value match.
            this.textBox2.Text = this.textBox2.Text.Trim();
            // Saves the eleven box texts and then the group id, value for value with "Name, ...,
            // GroupId"; IsEmail rejects e.g. "a@b" because a dot must follow the part after the @.
            DialogLayout.Accept(this, Form1.IsEmail(this.textBox2.Text) ? null : "Enter a valid e-mail address.",
                () => Sql.Save(this.connection, "Emails", this.emailId, "Name, " + Form1.EmailFields + ", GroupId", this.Boxes().Select(box => box.Text).Concat(new[] { this.groupId }).ToArray()));
        }
    }
}
