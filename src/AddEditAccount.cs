/*
 * Edits one row of the Accounts table in a modal dialog. The constructor builds the fields, loads
 * the row for the given id and decrypts the stored password into the password box. OK writes the
 * fields back and encrypts the password again through Crypto. A null id, as the "Add account" link
 * passes, gives an empty form. The test button sends one mail on a worker thread using the values
 * typed in the dialog, not the stored ones, and shows the result on the UI thread.
 */
namespace TabbedMailer
{
    using System;
    using System.Net.Mail;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using System.Security;
    using System.Threading;
    using System.ComponentModel;

    public class AddEditAccount : Form
    {
        /// <summary>
        /// This dialog's own connection, opened from the main form's connection string; every load
        /// and save here goes through it.
        /// </summary>
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        /// <summary>
        /// Id of the edited row, or null for a new account; it is passed unchanged to both Sql.Load
        /// and Sql.Save.
        /// </summary>
        private string accountId;
        /// <summary>
        /// Thread of the latest test mail; the test button stays disabled while it runs, so the
        /// button starts only one at a time.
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

        public AddEditAccount(Form1 mainForm, string accountId)
        {
            this.mainForm = mainForm;
            this.connection = Sql.Open(this, this.connectionString = mainForm.DbConnection.ConnectionString);
            this.accountId = accountId;
            DialogLayout.Dialog(this, "E-mail account", new[] { this.button1 = DialogLayout.Button("OK", this.Save), this.button2 = DialogLayout.Button("Cancel", null), this.button3 = DialogLayout.Button("Send a test mail", this.SendTestMail) },
                "Account name", this.textBox1 = new TextBox(), "Sender address", this.textBox2 = new TextBox(),
                "SMTP server", this.textBox3 = new TextBox(), "Port", this.textBox4 = new TextBox { Text = "25" },
                "User name", this.textBox5 = new TextBox(), "Password", this.textBox6 = new TextBox { UseSystemPasswordChar = true },
                string.Empty, this.checkBox1 = new CheckBox { Text = "Use SSL" });
            // The controls follow the order of the selected columns: Password lands in textBox6
            // still encrypted, and Ssl lands in the check box.
            Sql.Load(this.connection, "SELECT Name, Email, Server, Port, UserName, Password, Ssl FROM Accounts WHERE Id = @0", accountId, this.textBox1, this.textBox2, this.textBox3, this.textBox4, this.textBox5, this.textBox6, this.checkBox1);
            // The Password column holds the Base64 text that Crypto.Encrypt produced in Save, so
            // it is decrypted here for editing; a new account clears the box instead.
            this.textBox6.Text = accountId == null ? string.Empty : new Crypto().Decrypt(this.textBox6.Text);
        }

        private void Save(object sender, EventArgs e)
        {
            // A sender address and a server are required after trimming; Accept gets the error
            // text, or null when both are filled, together with the save action. The values follow
            // the column list: a port that does not parse is stored as 25 (e.g. "abc" gives 25),
            // Ssl becomes 1 or 0, and the password is encrypted before storage.
            DialogLayout.Accept(this, this.textBox2.Text.Trim() == string.Empty || this.textBox3.Text.Trim() == string.Empty ? "Enter the sender address and the SMTP server." : null,
                () => Sql.Save(this.connection, "Accounts", this.accountId, "Name, Email, Server, Port, UserName, Password, Ssl", this.textBox1.Text, this.textBox2.Text.Trim(), this.textBox3.Text.Trim(),
                    int.TryParse(this.textBox4.Text, out int port) ? port : 25, this.textBox5.Text, new Crypto().Encrypt(this.textBox6.Text), this.checkBox1.Checked ? 1 : 0));
        }

        private void SendTestMail(object sender, EventArgs e)
        {
            // The field texts are read here on the UI thread because the worker must not touch the
            // controls; index 0 is the sender, 1 the server, 2 the user name and 3 the password as
            // typed.
            string[] values = { this.textBox2.Text.Trim(), this.textBox3.Text.Trim(), this.textBox5.Text, this.textBox6.Text };
            // When the port text does not parse, TryParse leaves port at 0.
            int.TryParse(this.textBox4.Text, out int port);
            bool ssl = this.checkBox1.Checked;
            this.button3.Enabled = false;
            this.workerThread = new Thread(() =>
            {
                // The test mail goes from the sender address to itself; SendMail returns "Sent",
                // or "Failed: " with the exception text, so a failed send comes back as text
                // rather than as an exception.
                string result = Form1.SendMail(values[1], port, ssl, values[2], values[3], () => new MailMessage(values[0], values[0], "TabbedMailer test", "A test mail."));
                // Invoke runs this block on the UI thread and waits for it; that is where the
                // button is enabled again and the result is shown.
                this.Invoke(new GenerateButtonCallback(() =>
                {
                    this.button3.Enabled = true;
                    MessageBox.Show(this, "Test mail: " + result, this.Text);
                }));
            });
            this.workerThread.Start();
        }

        public delegate void GenerateButtonCallback();
    }
}
