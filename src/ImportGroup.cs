/*
 * Imports addresses from a delimited text file into a group. The user picks the target group and
 * the separator, and for each of the ten EmailFields the column that holds it. Import reads the
 * file on the UI thread and hands the lines to a worker thread. The worker saves each line that
 * has a valid e-mail inside one transaction and reports the counts back through Invoke.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Windows;
using System.ComponentModel;

namespace TabbedMailer
{
    public class ImportGroup : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        /// <summary>
        /// Id of the group tab that opened the dialog, as text; it only sets the first choice in
        /// the group box.
        /// </summary>
        private string groupId;
        private IContainer components;
        private Label label11;
        private ComboBox comboBox1;
        private Label label12;
        internal ComboBox SourceComboBox;
        private Button button1;
        private Label label13;
        private OpenFileDialog openFileDialog1;
        private Button button2;
        private Button button3;
        private SplitContainer splitContainer1;
        private Panel panel3;
        private Panel panel4;
        private ComboBox maxEmailComboBox;
        private ComboBox minEmailComboBox;
        private Label label14;
        private Label label15;
        private Button exportButon;
        private Panel panel1;
        private Label label23;
        private Label label3;
        private Label label24;
        private Label label4;
        private Label label25;
        private Label label5;
        private Label label26;
        private Label label6;
        private Label label27;
        private Label label7;
        private Label label28;
        private Label label8;
        private Label label29;
        private Label label9;
        private Label label30;
        private Label label10;
        private Label emailStatusLabel;
        private Label label22;
        private Label label2;
        private ComboBox maxCityComboBox;
        private ComboBox minCityComboBox;
        private ComboBox maxCityCodeComboBox;
        private ComboBox maxCountryComboBox;
        private ComboBox minCityCodeComboBox;
        private ComboBox minStreetComboBox;
        private ComboBox maxStreetComboBox;
        private ComboBox minPhoneComboBox;
        private ComboBox maxPhoneComboBox;
        private ComboBox minGroupComboBox;
        private ComboBox maxGroupComboBox;
        private ComboBox minCountryComboBox;
        private ComboBox minRelationComboBox;
        private ComboBox minZodiacComboBox;
        private ComboBox minBirthComboBox;
        private ComboBox minEntryComboBox;
        private ComboBox maxRelationComboBox;
        private ComboBox maxZodiacComboBox;
        private Label label1;
        private Label label19;
        private Label label16;
        private Label label17;
        private Label label18;
        private Panel panel2;
        private Button nextButon;
        private PictureBox pictureBox1;

        public ImportGroup(Form1 mainForm, string groupId)
        {
            this.mainForm = mainForm;
            this.connection = Sql.Open(this, this.connectionString = mainForm.DbConnection.ConnectionString);
            this.groupId = groupId;
            this.InitializeComponent();
            Sql.Bind(this.comboBox1, Sql.Table(this.connection, "SELECT Id, Name FROM Groups"));
            // The Id values bound from SQLite are 64-bit integers, so the text id is parsed to
            // long for SelectedValue to find the matching entry.
            this.comboBox1.SelectedValue = long.Parse(groupId);
        }

        /// <summary>
        /// The ten column boxes list "(none)" and then 1 to 10, so an entry's index is its 1-based
        /// column number and 0 means none; the e-mail box starts at column 1 and the rest at none.
        /// The boxes are made in EmailFields order and zipped with its names into label and control
        /// pairs, so their array order is the order of the saved values. Import passes their
        /// selected indices, and Choose file only sets the dialog's file name.
        /// </summary>
        private void InitializeComponent()
        {
            this.openFileDialog1 = new OpenFileDialog();
            this.SourceComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Items = { "Comma (,)", "Semicolon (;)", "Tab" }, SelectedIndex = 0 };
            ComboBox[] columns = { this.minEmailComboBox = new ComboBox(), this.minCityComboBox = new ComboBox(), this.minCityCodeComboBox = new ComboBox(), this.minCountryComboBox = new ComboBox(), this.minStreetComboBox = new ComboBox(),
                this.minPhoneComboBox = new ComboBox(), this.minRelationComboBox = new ComboBox(), this.minZodiacComboBox = new ComboBox(), this.minBirthComboBox = new ComboBox(), this.minEntryComboBox = new ComboBox() };
            foreach (ComboBox combo in columns)
            {
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
                combo.Items.AddRange(new object[] { "(none)", 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
                combo.SelectedIndex = combo == this.minEmailComboBox ? 1 : 0;
            }
            object[] rows = { "Into group", this.comboBox1 = new ComboBox(), "Separator", this.SourceComboBox };
            rows = rows.Concat(Form1.EmailFields.Split(',').Zip(columns, (field, combo) => new object[] { field.Trim() + " column", combo }).SelectMany(row => row))
                .Concat(new object[] { "Imported", this.label16 = new Label(), "Faulty", this.label17 = new Label(), "Line", this.label18 = new Label() }).ToArray();
            DialogLayout.Dialog(this, "Import addresses", new[] { this.button2 = DialogLayout.Button("Import", (sender, e) => this.Import(columns.Select(combo => combo.SelectedIndex).ToArray())), this.button3 = DialogLayout.Button("Close", null), this.button1 = DialogLayout.Button("Choose file...", (sender, e) => this.openFileDialog1.ShowDialog(this)) }, rows);
        }

        private void Import(int[] columns)
        {
            // FileName stays empty until a file is chosen, so Import asks for one first.
            if (this.openFileDialog1.FileName == string.Empty)
            {
                MessageBox.Show(this, "Choose the file to import.", this.Text);
                return;
            }
            // The file is read on the UI thread; the worker sees only these lines.
            string[] lines = File.ReadAllLines(this.openFileDialog1.FileName);
            // Index 0 gives a comma, 1 a semicolon and 2 a tab, in the order of the separator
            // list.
            char separator = ",;\t"[this.SourceComboBox.SelectedIndex];
            // The group is read before the thread starts because the worker must not read the
            // control.
            object group = this.comboBox1.SelectedValue;
            // The Import button stays off until the worker finishes, so it cannot start a second
            // import in the meantime.
            this.button2.Enabled = false;
            new Thread(() => this.Import(lines, separator, columns, group)).Start();
        }

        private void Import(string[] lines, char separator, int[] columns, object group)
        {
            int imported = 0;
            int faulty = 0;
            // All inserts share one transaction that is committed after the last line; an
            // exception before Commit leaves the transaction to be rolled back when it is
            // disposed.
            using (SQLiteTransaction transaction = this.connection.BeginTransaction())
            {
                for (int line = 0; line < lines.Length; line++)
                {
                    string[] cells = lines[line].Split(separator);
                    object[] values = columns.Select(column => column > 0 && column <= cells.Length ? cells[column - 1].Trim(' ', '"') : string.Empty).ToArray();
                    // values[0] comes from the e-mail box, so only lines whose mapped e-mail
                    // passes IsEmail are saved; all other lines, a header line included, count as
                    // faulty.
                    if (Form1.IsEmail((string)values[0]))
                    {
                        // The group id is appended to match GroupId at the end of the column list.
                        Sql.Save(this.connection, "Emails", null, Form1.EmailFields + ", GroupId", values.Concat(new[] { group }).ToArray());
                        this.Invoke(new LabelSetAllCallback(text => this.label16.Text = text), (++imported).ToString());
                    }
                    else
                    {
                        this.Invoke(new LabelSetErrorCallback(text => this.label17.Text = text), (++faulty).ToString());
                    }
                    // Shows the 1-based number of the line just handled.
                    this.Invoke(new LabelSetNowCallback(text => this.label18.Text = text), (line + 1).ToString());
                }
                transaction.Commit();
            }
            // Enables Import again on the UI thread once the commit is done.
            this.Invoke(new MethodInvoker(() => this.button2.Enabled = true));
        }

        public delegate void LabelSetAllCallback(string NumberImported);

        public delegate void LabelSetErrorCallback(string NumberError);

        public delegate void LabelSetNowCallback(string NumberNow);
    }
}
