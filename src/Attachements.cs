/*
 * Lists and changes the Attachments rows of one message. Add inserts one row per chosen file path
 * and Remove deletes the selected rows; both then reload the list from the table. Only paths are
 * stored, and Form1 opens the files when it builds each mail, so each file must still exist at its
 * path when sending.
 */
namespace TabbedMailer
{
    using System;
    using System.Windows.Forms;
    using System.Data.SQLite;
    using System.Windows;
    using System.ComponentModel;

    public class Attachements : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        /// <summary>
        /// Id of the message whose attachments are shown; every query here filters or inserts with
        /// it.
        /// </summary>
        private string messageId;
        private IContainer components;
        private Label label1;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private Button button1;
        private Button button2;
        private OpenFileDialog openFileDialog1;
        private Button button3;
        private ColumnHeader columnHeader2;

        public Attachements(Form1 mainForm, string messageId)
        {
            this.mainForm = mainForm;
            this.connection = Sql.Open(this, this.connectionString = mainForm.DbConnection.ConnectionString);
            this.messageId = messageId;
            this.openFileDialog1 = new OpenFileDialog { Multiselect = true };
            this.listView1 = new ListView { View = View.Details, FullRowSelect = true, Height = 200 };
            this.listView1.Columns.Add("File", 420);
            DialogLayout.Dialog(this, "Attachments", new[] { this.button1 = DialogLayout.Button("Add...", this.ChooseFiles), this.button3 = DialogLayout.Button("Close", null), this.button2 = DialogLayout.Button("Remove", this.RemoveFiles) },
                "Files", this.listView1);
            this.LoadFiles();
        }

        private void LoadFiles()
        {
            // Id is selected first and Path second.
            Sql.Fill(this.listView1, Sql.Table(this.connection, "SELECT Id, Path FROM Attachments WHERE MessageId = @0", this.messageId));
        }

        private void ChooseFiles(object sender, EventArgs e)
        {
            if (this.openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                this.AddFiles(this.openFileDialog1.FileNames);
            }
        }

        /// <summary>
        /// Runs one INSERT per file with no check for existing rows, so choosing the same file
        /// twice adds two rows.
        /// </summary>
        private void AddFiles(string[] fileNames)
        {
            foreach (string fileName in fileNames)
            {
                Sql.Execute(this.connection, "INSERT INTO Attachments (MessageId, Path) VALUES (@0, @1)", this.messageId, fileName);
            }
            this.LoadFiles();
        }

        private void RemoveFiles(object sender, EventArgs e)
        {
            // Each selected item's Tag is used as the Attachments Id; with nothing selected, only
            // the reload runs.
            foreach (ListViewItem item in this.listView1.SelectedItems)
            {
                Sql.Execute(this.connection, "DELETE FROM Attachments WHERE Id = @0", item.Tag);
            }
            this.LoadFiles();
        }
    }
}
