/*
 * Writes the addresses of one group to a text file. Export asks for a file name through a save
 * dialog only when the file box is empty. It then selects the group's Emails rows and writes one
 * line per row, either the e-mail alone or every field joined by semicolons, and reports how many
 * rows it wrote.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Windows;
using System.ComponentModel;

namespace TabbedMailer
{
    public class ExportGroup : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        /// <summary>
        /// Group whose rows are exported, taken from the selected group tab.
        /// </summary>
        private string groupId;
        private IContainer components;
        private Label label1;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private GroupBox groupBox1;
        private CheckBox checkBox1;
        private Button button1;
        private Button button2;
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

        public ExportGroup(Form1 mainForm, string groupId)
        {
            this.mainForm = mainForm;
            this.connection = Sql.Open(this, this.connectionString = mainForm.DbConnection.ConnectionString);
            this.groupId = groupId;
            this.saveFileDialog1 = new SaveFileDialog();
            // Index 0 writes the e-mail only and index 1 the whole row; Export tests SelectedIndex
            // against 0.
            this.FormatComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Items = { "E-mails, one a line", "Address fields separated by ;" }, SelectedIndex = 0 };
            DialogLayout.Dialog(this, "Export addresses", new[] { this.button1 = DialogLayout.Button("Export", this.Export), this.button2 = DialogLayout.Button("Close", null) },
                "Format", this.FormatComboBox, "File", this.textBox1 = new TextBox());
        }

        private void Export(object sender, EventArgs e)
        {
            // A file name already in the box is reused without asking; cancelling the dialog
            // leaves the box empty, and then nothing is written.
            if (this.textBox1.Text == string.Empty && this.saveFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                this.textBox1.Text = this.saveFileDialog1.FileName;
            }
            if (this.textBox1.Text != string.Empty)
            {
                // Email is the first column selected, so row[0] is the address; Name comes last,
                // after the ten EmailFields.
                DataTable emails = Sql.Table(this.connection, "SELECT " + Form1.EmailFields + ", Name FROM Emails WHERE GroupId = @0", this.groupId);
                File.WriteAllLines(this.textBox1.Text, emails.Rows.Cast<DataRow>().Select(row => this.FormatComboBox.SelectedIndex == 0 ? row[0] : string.Join(";", row.ItemArray)).Cast<string>());
                MessageBox.Show(this, emails.Rows.Count + " addresses written to the file.", this.Text);
            }
        }

        public delegate void LabelAllActiveCallback(string EmailAddress);

        public delegate void LabelIsActiveCallback(string EmailAddress);

        public delegate void MakeButtonActiveCallback();

        public delegate void MakeSignCallback(string SignName);
    }
}
