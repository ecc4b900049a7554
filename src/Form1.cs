/*
 * Main window of the mailer, built on one SQLite file. The constructor opens the database, creates
 * any missing tables and builds seven sections in a group bar, each with its list and action
 * links. LoadLists fills every list from the tables, and nearly every action writes to the
 * database and then calls LoadLists again. The edit dialogs open their own connections from
 * DbConnection's connection string. Sending runs on a background thread over tables read
 * beforehand; it changes controls and History only through Invoke on the UI thread, and isSending
 * lets the Stop link end the loop.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;
using System.Data;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Windows;
using System.ComponentModel;
using Syncfusion.Windows.Forms.Tools;
using System.IO.Pipes;
using Syncfusion.Windows.Forms;
using System.Text.RegularExpressions;
using System.Net.Security;

namespace TabbedMailer
{
    public class Form1 : Form
    {
        /// <summary>
        /// Connection used by the window; the dialogs reuse its ConnectionString, and the sending
        /// thread reaches it only through methods it runs with Invoke.
        /// </summary>
        internal SQLiteConnection DbConnection;
        /// <summary>
        /// These four fields hold the last command, adapter, data set and table made by Query, and
        /// each call overwrites them.
        /// </summary>
        internal SQLiteCommand DbCommand;
        internal SQLiteDataAdapter DbDataAdapter;
        internal DataSet DataSet;
        internal DataTable DataTable;
        private ListViewColumnSorter columnSorter1;
        private ListViewColumnSorter columnSorter2;
        private ListViewColumnSorter columnSorter3;
        private ListViewColumnSorter columnSorter4;
        private ListViewColumnSorter columnSorter5;
        /// <summary>
        /// Path of the SQLite file; the parameterless constructor uses TabbedMailer.db in the
        /// application's startup folder.
        /// </summary>
        private string databasePath;
        /// <summary>
        /// Background thread of the current or last sending run.
        /// </summary>
        private Thread sendThread;
        /// <summary>
        /// True from StartSending until SetVariable; the Stop link clears it, and Send checks it
        /// before each address.
        /// </summary>
        private bool isSending;
        private string selectedId;
        private string selectedName;
        private int selectedIndex;
        private ListView activeListView;
        private string sortField;
        private string sortOrder;
        /// <summary>
        /// 1-based number of the MessagesQuery result column that orders the Drafts list; "3" is
        /// Subject.
        /// </summary>
        public string DraftSortField;
        /// <summary>
        /// "ASC" or "DESC"; SortDrafts toggles it.
        /// </summary>
        public string DraftSortOrder;
        private int currentCount;
        private string currentDraft;
        private ListView listViewDrafts;
        private string statusText;
        private string reportText;
        public string IsSendWork;
        /// <summary>
        /// Mails handled in the current run; MakeCount counts them on the UI thread and
        /// StartSending resets the count.
        /// </summary>
        private int sentCount;
        private bool isClosing;
        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private SplitContainer splitContainer1;
        private Panel panel1;
        private LinkLabel linkLabel1;
        private Panel panel3;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private LinkLabel linkLabel2;
        private LinkLabel linkLabel3;
        private LinkLabel linkLabelAddAccount;
        private Label label50;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private LinkLabel linkLabelAttachements;
        private Panel panel4;
        private ListView listView2;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private LinkLabel linkLabelCreateTextMessage;
        private LinkLabel linkLabel4;
        private LinkLabel linkLabel5;
        private Label label51;
        private Panel panel5;
        private TabControl tabControlGroupMail;
        private LinkLabel linkLabel6;
        private Label label43;
        private Panel panel6;
        private ListView listViewSendingHistory;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private ColumnHeader columnHeader9;
        private LinkLabel linkLabel7;
        private LinkLabel linkLabel8;
        private LinkLabel linkLabel9;
        private Panel panel7;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private ListView listViewDownloadSignatures;
        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;
        private ColumnHeader columnHeader12;
        private ColumnHeader columnHeader13;
        private ColumnHeader columnHeader14;
        private LinkLabel linkLabel10;
        private LinkLabel linkLabel11;
        private LinkLabel linkLabel12;
        private LinkLabel linkLabel13;
        private Label label52;
        private ListView listViewMessages;
        private ColumnHeader columnHeader15;
        private ColumnHeader columnHeader16;
        private ColumnHeader columnHeader17;
        private ColumnHeader columnHeader18;
        private ColumnHeader columnHeader19;
        private LinkLabel linkLabel14;
        private Panel panel8;
        private LinkLabel linkLabel15;
        private TabControl tabControl2;
        private LinkLabel linkLabel16;
        private LinkLabel linkLabel17;
        private LinkLabel linkLabel18;
        private Panel panel9;
        private SplitContainer splitContainer2;
        private ColumnHeader columnHeader20;
        private ColumnHeader columnHeader21;
        private ColumnHeader columnHeader22;
        private ColumnHeader columnHeader28;
        private ColumnHeader columnHeader29;
        private LinkLabel linkLabel19;
        private TextBox textBoxSignature;
        private LinkLabel linkLabelUploadSignature;
        private LinkLabel linkLabel20;
        public ListView listViewSendingNow;
        private ToolStripMenuItem sentModeToolStripMenuItem;
        private ToolStripMenuItem emailAccountsToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem attachmentsToolStripMenuItem;
        private ToolStripMenuItem consoleToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem5;
        private Panel panel10;
        private PictureBox pictureBox1;
        private Label label53;
        private SplitContainer splitContainer3;
        private Panel panelGroupMail;
        private LinkLabel linkLabelChangeSignatureMessage;
        private LinkLabel linkLabelCreateEmail;
        private PictureBox pictureBox2;
        private LinkLabel linkLabelCreateSignatureMessage;
        private LinkLabel linkLabelGroupMail;
        private LinkLabel linkLabelImportGroup;
        private Label label54;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox pictureBox5;
        private PictureBox pictureBox6;
        private Label label1;
        private LinkLabel linkLabel21;
        private LinkLabel linkLabel22;
        private LinkLabel linkLabelExportGroup;
        private LinkLabel linkLabelStopSending;
        private PictureBox pictureBox7;
        private Label label55;
        private Label label56;
        private SplitContainer splitContainer4;
        private Label label11;
        private SplitContainer splitContainer5;
        private Label label13;
        private SplitContainer splitContainer6;
        private Label label15;
        private SplitContainer splitContainer7;
        private SplitContainer splitContainer8;
        private Label label57;
        private Label label5;
        private SplitContainer splitContainer9;
        private Label label7;
        private Panel panel11;
        private LinkLabel linkLabelMarkSelectedFoldersToSend;
        private LinkLabel linkLabel23;
        private LinkLabel linkLabel24;
        private LinkLabel linkLabelMarkAllFoldersToSend;
        private LinkLabel linkLabelUnmarkAllFolders;
        private PictureBox pictureBox8;
        private Label label3;
        private Panel panel12;
        private LinkLabel linkLabelEnableEmailExclusion;
        private LinkLabel linkLabelDisableEmailExclusion;
        private LinkLabel linkLabelAddEmailExclusion;
        private LinkLabel linkLabelImportEmailExclusions;
        private PictureBox pictureBox9;
        private Label label19;
        private Panel panel13;
        private LinkLabel linkLabelMarkAllExclusionToSend;
        private LinkLabel linkLabelMarkSelectedExclusionToSend;
        private LinkLabel linkLabelUnmarkAllExclusion;
        private PictureBox pictureBox10;
        private Label label58;
        private Panel panel14;
        private LinkLabel linkLabelSelect;
        private LinkLabel linkLabel25;
        private LinkLabel linkLabel26;
        private LinkLabel linkLabel27;
        private PictureBox pictureBox11;
        private Label label59;
        private Panel panel15;
        private SplitContainer splitContainer10;
        private Label label28;
        private Panel panel2;
        private PictureBox pictureBox12;
        private Label label2;
        private ContextMenuStrip contextMenuSignatures;
        private ToolStripMenuItem contextMenuSignaturesActive;
        private ToolStripMenuItem contextMenuSignaturesNoActive;
        private ToolStripMenuItem contextMenuSignaturesAllNoActive;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripMenuItem toolStripMenuItem7;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripMenuItem contextMenuSignaturesImportSignatures;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem toolStripMenuItem10;
        private ToolStripMenuItem toolStripMenuItem11;
        private ToolStripMenuItem toolStripMenuItem12;
        private ContextMenuStrip contextMenuStrip3;
        private ToolStripMenuItem toolStripMenuItem13;
        private ToolStripMenuItem toolStripMenuItem14;
        private ToolStripMenuItem toolStripMenuItem15;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem toolStripMenuItem16;
        private ToolStripMenuItem toolStripMenuItem17;
        private ContextMenuStrip contextMenuFolder;
        private ToolStripMenuItem contextMenuFolderActive;
        private ToolStripMenuItem contextMenuFolderNoActive;
        private ContextMenuStrip contextMenuEmailExclusion;
        private ToolStripMenuItem contextMenuEmailExclusionInclude;
        private ToolStripMenuItem contextMenuEmailExclusionNotInclude;
        private ToolStripMenuItem toolStripMenuItem18;
        private ContextMenuStrip contextMenuEmailAccounts;
        private ToolStripMenuItem contextMenuEmailAccountsActive;
        private ToolStripMenuItem contextMenuEmailAccountsNotActive;
        private ToolStripMenuItem toolStripMenuItem19;
        private ToolStripMenuItem contextMenuEmailAccountsEdit;
        private ToolStripMenuItem toolStripMenuItem20;
        private ToolStripMenuItem contextMenuEmailAccountsDelete;
        private ToolStripMenuItem toolStripMenuItem21;
        private ToolStripMenuItem toolStripMenuItem22;
        private ToolStripMenuItem toolStripMenuItem23;
        private ToolStripMenuItem toolStripMenuItem24;
        private ToolStripMenuItem toolStripMenuItem25;
        private ToolStripMenuItem toolStripMenuItem26;
        private ToolStripMenuItem toolStripMenuItem27;
        private ToolStripMenuItem contextMenuMessages;
        private ToolStripMenuItem contextMenuMessagesActive;
        private ToolStripMenuItem contextMenuMessagesNoActive;
        private ToolStripMenuItem toolStripMenuItem28;
        private ToolStripMenuItem contextMenuMessagesEdit;
        private ToolStripMenuItem contextMenuMessagesDelete;
        private ToolStripMenuItem toolStripMenuItem29;
        private ToolStripMenuItem toolStripMenuItem30;
        private ToolStripMenuItem toolStripMenuItem31;
        private ToolStripMenuItem toolStripMenuItem32;
        private ToolStripMenuItem toolStripMenuItem33;
        private ToolStripMenuItem toolStripMenuItem34;
        private ToolStripMenuItem toolStripMenuItem35;
        private ToolStripMenuItem toolStripMenuItem36;
        private ToolStripMenuItem toolStripMenuItem37;
        private ToolStripMenuItem toolStripMenuItem38;
        private ContextMenuStrip contextMenuGroup;
        private ToolStripMenuItem toolStripMenuItem39;
        private ToolStripMenuItem contextMenuGroupEdit;
        private ToolStripMenuItem contextMenuGroupDelete;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem toolStripMenuItem40;
        private ToolStripMenuItem toolStripMenuItem41;
        private ToolStripMenuItem toolStripMenuItem42;
        private ToolStripMenuItem toolStripMenuItem43;
        private ToolStripMenuItem toolStripMenuItem44;
        private ToolStripMenuItem toolStripMenuItem45;
        private ToolStripSeparator toolStripSeparator13;
        private GroupBar groupBar1;
        private GroupBarItem groupBarItem1;
        private GroupBarItem groupBarItem2;
        private GroupBarItem groupBarItem3;
        private GroupBarItem groupBarItem4;
        private GroupBarItem groupBarItem5;
        private GroupBarItem groupBarItem6;
        private GroupBarItem groupBarItem7;
        private LinkLabel linkLabelDeleteAccounts;
        private PictureBox pictureBox17;
        private Label label18;
        private ImageList imageListTabbedControlAccounts;
        private GroupView groupView1;
        private GroupBarItem groupBarItem8;
        private GroupView groupView2;
        private GroupView groupView3;
        private GroupView groupView4;
        private GroupView groupView5;
        private GroupView groupView6;
        private GroupView groupView7;
        private GroupView groupView8;
        private TabPage tabPageDrafts;
        private ListView listViewDrafts2;
        private ColumnHeader columnHeader23;
        private ColumnHeader columnHeader24;
        private ColumnHeader columnHeader25;
        private ColumnHeader columnHeader26;
        private ColumnHeader columnHeader27;
        private Label label32;
        private Label label33;
        private Label label34;
        private ToolStripMenuItem draftsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private Label label42;
        private Label label46;
        private Label label48;
        private LinkLabel linkLabelClearAll;
        private Button buttonSignature;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem moveToSentMessageToolStripMenuItem;

        public delegate void CheckIsAnyMessageCallback();

        public delegate void ClearAllConsoleCallback();

        public delegate void ClearConsoleCallback();

        public delegate void ClearFieldSendEmailsCallback();

        public delegate void ClearFieldsCallback(string FromClear);

        public delegate void ClearFieldsSecureCallback();

        public delegate void DeleteLastLineCallback(string NameOfText,
                                                    string NameInTable);

        public delegate void GenerateReportCallback(string Field,
                                                    string Status);

        public delegate void InsertIntoConsoleCallback(string ConsoleMessage);

        public delegate void InsertTextMailCallback(string AddressEmail,
                                                    string TextMail,
                                                    string EmailStatus,
                                                    string MessageUID);

        public delegate void InsertToSendListCallback(string Account,
                                                      string EmailAddres,
                                                      string Name,
                                                      string Group);

        public delegate void MakeCountCallback();

        public delegate void SetMakeCountCallback();

        public delegate void SetVariableCallback(string Why);

        /// <summary>
        /// The constructor splits this string on ';' and creates one table per piece. No entry may
        /// contain ';', and the string must not end with one, or the empty piece gives an invalid
        /// statement. Columns without a type keep whatever type is written, which is why
        /// Groups.Active holds the text '0' or '1' while the other Active flags hold integers.
        /// </summary>
        private const string Schema =
            "Accounts (Id INTEGER PRIMARY KEY, Name, Email, Server, Port, UserName, Password, Ssl, Active DEFAULT 1);" +
            "Groups (Id INTEGER PRIMARY KEY, Name, Active DEFAULT '0');" +
            "Emails (Id INTEGER PRIMARY KEY, GroupId INTEGER, Name, " + EmailFields + ");" +
            "Exclusions (Id INTEGER PRIMARY KEY, Email, GroupId INTEGER, Active DEFAULT 1);" +
            "Messages (Id INTEGER PRIMARY KEY, Subject, AccountId INTEGER, SignatureId INTEGER, Html, Body, Draft, Active DEFAULT 1);" +
            "Attachments (Id INTEGER PRIMARY KEY, MessageId INTEGER, Path);" +
            "Signatures (Id INTEGER PRIMARY KEY, Name, Body, Html, Active DEFAULT 1);" +
            "History (Id INTEGER PRIMARY KEY, Sent, Email, Subject, Status, MessageId)";

        /// <summary>
        /// Ten address columns in one order, shared by the Emails schema, AddEditEmail's boxes,
        /// ImportGroup's column pickers and the export; changing the order changes all of them.
        /// </summary>
        internal const string EmailFields = "Email, City, CityCode, Country, Street, Phone, Relation, Zodiac, Birth, Entry";

        private const string MessagesQuery = "SELECT Id, Active, Subject, (SELECT COUNT(*) FROM Attachments WHERE MessageId = m.Id) FROM Messages m WHERE Draft = @0 ORDER BY ";

        public Form1()
            : this(Path.Combine(Application.StartupPath, "TabbedMailer.db"))
        {
        }

        public Form1(string databasePath)
        {
            this.databasePath = databasePath;
            // SQLite creates the file if it does not exist; the loop below then adds the tables.
            this.DbConnection = new SQLiteConnection("Data Source=" + databasePath);
            this.DbConnection.Open();
            foreach (string table in Schema.Split(';'))
            {
                Sql.Execute(this.DbConnection, "CREATE TABLE IF NOT EXISTS " + table);
            }
            // Drafts start sorted by Subject in ascending order.
            this.DraftSortField = "3";
            this.DraftSortOrder = "ASC";
            // LoadLists needs the controls that InitializeComponent creates, so it runs last.
            this.InitializeComponent();
            this.LoadLists();
        }

        internal static bool IsEmail(string text)
        {
            return Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Sends the mail that mail() makes and tells "Sent" or why it failed.
        /// </summary>
        internal static string SendMail(string server, int port, bool ssl, string userName, string password, Func<MailMessage> mail)
        {
            // mail() runs inside the try, so a failure to build the message, such as an attachment
            // that cannot be opened, is reported the same way as a failed send.
            try
            {
                using (SmtpClient client = new SmtpClient(server, port) { EnableSsl = ssl })
                using (MailMessage message = mail())
                {
                    // An empty user name sends without credentials; otherwise the password is used
                    // as given, so callers pass it already decrypted.
                    client.Credentials = userName == string.Empty ? null : new NetworkCredential(userName, password);
                    client.Send(message);
                }
                return "Sent";
            }
            catch (Exception exception)
            {
                return "Failed: " + exception.Message;
            }
        }

        /// <summary>
        /// Builds the lists, shortcut menus, sections and main menu. Lists given a table name get
        /// check boxes tied to that table's Active column. The Drafts list is sorted in SQL by
        /// SortDrafts rather than by a column sorter. The group tab control is created before its
        /// shortcut menu so that the menu attaches to it, while LoadLists gives the address menu to
        /// each group list. The sections are added in the order that gives group bar indices 0
        /// accounts, 1 groups, 2 exclusions, 3 messages, 4 signatures, 5 sending and 6 history, and
        /// the menu items and StartSending select sections by these numbers.
        /// </summary>
        private void InitializeComponent()
        {
            this.imageListTabbedControlAccounts = new ImageList();
            this.imageListTabbedControlAccounts.Images.AddRange(new Image[] { SystemIcons.Hand.ToBitmap(), SystemIcons.Information.ToBitmap() });
            this.listView1 = this.List(this.columnSorter1 = new ListViewColumnSorter(), null, "Name", "E-mail", "Server", "Port");
            this.listView1.SmallImageList = this.imageListTabbedControlAccounts;
            this.listView2 = this.List(this.columnSorter2 = new ListViewColumnSorter(), "Exclusions", "E-mail", "Group");
            this.listViewMessages = this.List(this.columnSorter3 = new ListViewColumnSorter(), "Messages", "Subject", "Attachments");
            this.listViewDrafts2 = this.List(null, "Messages", "Subject", "Attachments");
            this.listViewDrafts2.ColumnClick += this.SortDrafts;
            this.listViewDownloadSignatures = this.List(this.columnSorter4 = new ListViewColumnSorter(), "Signatures", "Name", "Text", "HTML");
            this.listViewSendingNow = this.List(new ListViewColumnSorter(), null, "Account", "E-mail", "Name", "Group");
            this.listViewSendingHistory = this.List(this.columnSorter5 = new ListViewColumnSorter(), null, "Date", "E-mail", "Subject", "Status");

            EventHandler attachments = this.Edit(this.listViewMessages, id => new Attachements(this, id));
            EventHandler deleteAccounts = this.ForSelected(this.listView1, "DELETE FROM Accounts WHERE Id = @0");
            this.contextMenuEmailAccounts = this.ShortcutMenu(this.listView1,
                this.contextMenuEmailAccountsActive = this.Item("Active", this.SetActive(this.listView1, "Accounts", 1)),
                this.contextMenuEmailAccountsNotActive = this.Item("Not active", this.SetActive(this.listView1, "Accounts", 0)),
                this.contextMenuEmailAccountsEdit = this.Item("Edit", this.Edit(this.listView1, id => new AddEditAccount(this, id))),
                this.contextMenuEmailAccountsDelete = this.Item("Delete", deleteAccounts));
            this.contextMenuGroup = this.ShortcutMenu(null,
                this.toolStripMenuItem39 = this.Item("Delete address", (sender, e) => this.ForSelected((ListView)this.tabControlGroupMail.SelectedTab.Controls[0], "DELETE FROM Emails WHERE Id = @0")(sender, e)),
                this.contextMenuGroupEdit = this.Item("Edit group", this.ForGroup(groupId => new AddEditrGroup(this, groupId))),
                this.contextMenuGroupDelete = this.Item("Delete group", (sender, e) => this.Execute("DELETE FROM Emails WHERE GroupId = @0; DELETE FROM Groups WHERE Id = @0", this.tabControlGroupMail.SelectedTab?.Tag)));
            EventHandler exclusionsOn = this.SetActive(this.listView2, "Exclusions", 1);
            EventHandler exclusionsOff = this.SetActive(this.listView2, "Exclusions", 0);
            this.contextMenuEmailExclusion = this.ShortcutMenu(this.listView2,
                this.contextMenuEmailExclusionInclude = this.Item("On", exclusionsOn),
                this.contextMenuEmailExclusionNotInclude = this.Item("Off", exclusionsOff),
                this.toolStripMenuItem18 = this.Item("Edit", this.Edit(this.listView2, id => new AddEmailExclusion(this, id))));
            this.contextMenuSignatures = this.ShortcutMenu(this.listViewDownloadSignatures,
                this.contextMenuSignaturesActive = this.Item("Active", this.SetActive(this.listViewDownloadSignatures, "Signatures", 1)),
                this.contextMenuSignaturesNoActive = this.Item("Not active", this.SetActive(this.listViewDownloadSignatures, "Signatures", 0)),
                this.contextMenuSignaturesAllNoActive = this.Item("All not active", (sender, e) => this.Execute("UPDATE Signatures SET Active = 0")),
                this.contextMenuSignaturesImportSignatures = this.Item("Import signatures...", (sender, e) => this.ImportFiles(this.ImportSignatures)));
            this.contextMenuStrip1 = this.ShortcutMenu(this.listViewDrafts2,
                this.moveToSentMessageToolStripMenuItem = this.Item("Move to messages", this.ForSelected(this.listViewDrafts2, "UPDATE Messages SET Draft = 0 WHERE Id = @0")));
            this.tabControlGroupMail = new TabControl();
            this.contextMenuFolder = this.ShortcutMenu(this.tabControlGroupMail,
                this.contextMenuFolderActive = this.Item("Mark to send", this.MarkGroups("1", true)),
                this.contextMenuFolderNoActive = this.Item("Do not send", this.MarkGroups("0", true)));
            this.tabControl1 = new TabControl { Controls = { (this.tabPage1 = new TabPage("Messages to send") { Controls = { this.listViewMessages } }), (this.tabPageDrafts = new TabPage("Drafts") { Controls = { this.listViewDrafts2 } }) } };
            this.panel6 = new Panel { Controls = { this.listViewSendingNow, (this.label1 = new Label { Dock = DockStyle.Top }) } };

            this.splitContainer1 = new SplitContainer { Dock = DockStyle.Fill };
            this.splitContainer1.Panel1.Controls.Add(this.groupBar1 = new GroupBar { Dock = DockStyle.Fill });
            this.AddSection(out this.groupBarItem1, out this.groupView1, "E-mail accounts", this.listView1,
                this.linkLabelAddAccount = this.Link("Add account", (sender, e) => this.Open(new AddEditAccount(this, null))),
                this.linkLabelDeleteAccounts = this.Link("Delete selected accounts", deleteAccounts));
            this.AddSection(out this.groupBarItem2, out this.groupView2, "Groups", this.tabControlGroupMail,
                this.linkLabelGroupMail = this.Link("New group", (sender, e) => this.Open(new AddEditrGroup(this, null))),
                this.linkLabelCreateEmail = this.Link("New address", this.ForGroup(groupId => new AddEditEmail(this, null, groupId))),
                this.linkLabelImportGroup = this.Link("Import addresses", this.ForGroup(groupId => new ImportGroup(this, groupId))),
                this.linkLabelExportGroup = this.Link("Export addresses", this.ForGroup(groupId => new ExportGroup(this, groupId))),
                this.linkLabelMarkSelectedFoldersToSend = this.Link("Mark this group to send", this.MarkGroups("1", true)),
                this.linkLabelMarkAllFoldersToSend = this.Link("Mark all groups to send", this.MarkGroups("1", false)),
                this.linkLabelUnmarkAllFolders = this.Link("Unmark all groups", this.MarkGroups("0", false)));
            this.AddSection(out this.groupBarItem3, out this.groupView3, "Exclusions", this.listView2,
                this.linkLabelAddEmailExclusion = this.Link("Add exclusion", (sender, e) => this.Open(new AddEmailExclusion(this, null))),
                this.linkLabelImportEmailExclusions = this.Link("Import exclusions", (sender, e) => this.ImportFiles(this.ImportExclusions)),
                this.linkLabelEnableEmailExclusion = this.Link("Switch selected on", exclusionsOn),
                this.linkLabelDisableEmailExclusion = this.Link("Switch selected off", exclusionsOff),
                this.linkLabelMarkSelectedExclusionToSend = this.Link("Mark selected", exclusionsOn),
                this.linkLabelMarkAllExclusionToSend = this.Link("Mark all", (sender, e) => this.Execute("UPDATE Exclusions SET Active = 1")),
                this.linkLabelUnmarkAllExclusion = this.Link("Unmark all", (sender, e) => this.Execute("UPDATE Exclusions SET Active = 0")));
            this.AddSection(out this.groupBarItem4, out this.groupView4, "Messages", this.tabControl1,
                this.linkLabelCreateTextMessage = this.Link("New message", (sender, e) => this.Open(new AddEditMessage(this, null))),
                this.linkLabelAttachements = this.Link("Attachments of the message", attachments));
            this.AddSection(out this.groupBarItem5, out this.groupView5, "Signatures", this.listViewDownloadSignatures,
                this.linkLabelCreateSignatureMessage = this.Link("New signature", (sender, e) => this.Open(new AddEditSign(this, null))),
                this.linkLabelChangeSignatureMessage = this.Link("Edit signature", this.Edit(this.listViewDownloadSignatures, id => new AddEditSign(this, id))));
            this.AddSection(out this.groupBarItem6, out this.groupView6, "Sending", this.panel6,
                this.linkLabel1 = this.Link("Start sending", this.StartSending),
                this.linkLabelStopSending = this.Link("Stop sending", (sender, e) => this.isSending = false));
            this.AddSection(out this.groupBarItem7, out this.groupView7, "History", this.listViewSendingHistory,
                this.linkLabelClearAll = this.Link("Clear history", (sender, e) => this.Execute("DELETE FROM History")));

            this.menuStrip1 = new MenuStrip();
            this.menuStrip1.Items.AddRange(new ToolStripItem[]
            {
                this.emailAccountsToolStripMenuItem = this.Item("Accounts", (sender, e) => this.groupBar1.SelectedItem = 0),
                this.contextMenuMessages = new ToolStripMenuItem("Message", null,
                    this.contextMenuMessagesActive = this.Item("Active", this.SetActive(this.listViewMessages, "Messages", 1)),
                    this.contextMenuMessagesNoActive = this.Item("Not active", this.SetActive(this.listViewMessages, "Messages", 0)),
                    this.contextMenuMessagesEdit = this.Item("Edit", this.Edit(this.listViewMessages, id => new AddEditMessage(this, id))),
                    this.contextMenuMessagesDelete = this.Item("Delete", this.ForSelected(this.listViewMessages, "DELETE FROM Attachments WHERE MessageId = @0; DELETE FROM Messages WHERE Id = @0")),
                    this.attachmentsToolStripMenuItem = this.Item("Attachments", attachments)),
                this.draftsToolStripMenuItem = this.Item("Drafts", (sender, e) => this.tabControl1.SelectedTab = this.tabPageDrafts),
                this.consoleToolStripMenuItem = this.Item("Console", (sender, e) => this.groupBar1.SelectedItem = 5),
                this.aboutToolStripMenuItem = this.Item("Register", (sender, e) => new RegisterProduct(this).ShowDialog(this)),
            });
            this.draftsToolStripMenuItem.Click += (sender, e) => this.groupBar1.SelectedItem = 3;

            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.ClientSize = new System.Drawing.Size(900, 560);
            this.splitContainer1.SplitterDistance = 220;
            this.Text = "TabbedMailer";
            this.groupBar1.SelectedItem = 0;
        }

        /// <summary>
        /// A list; with a table its check boxes show the rows' Active flag and store it when ticked.
        /// </summary>
        private ListView List(ListViewColumnSorter sorter, string table, params string[] columns)
        {
            ListView list = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill, CheckBoxes = table != null };
            list.VisibleChanged += (sender, e) => { list.BeginUpdate(); list.EndUpdate(); };
            // The table name is concatenated into the SQL; the item's Tag goes in as @0 and the
            // new state as @1, which is 1 when checked and 0 when not.
            list.ItemChecked += (sender, e) => Sql.Execute(this.DbConnection, "UPDATE " + table + " SET Active = @1 WHERE Id = @0", e.Item.Tag, e.Item.Checked ? 1 : 0);
            foreach (string column in columns)
            {
                // Every column starts 140 pixels wide.
                list.Columns.Add(column, 140);
            }
            if (sorter != null)
            {
                // Without a sorter, this method sets no column click handler; the Drafts list
                // attaches SortDrafts instead.
                list.ColumnClick += sorter.ColumnClick;
            }
            return list;
        }

        private ToolStripMenuItem Item(string text, EventHandler click)
        {
            return new ToolStripMenuItem(text, null, click);
        }

        private ContextMenuStrip ShortcutMenu(Control owner, params ToolStripItem[] items)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.AddRange(items);
            if (owner != null)
            {
                // With no owner, as for the address menu, the caller attaches the menu itself.
                owner.ContextMenuStrip = menu;
            }
            return menu;
        }

        private LinkLabel Link(string text, EventHandler click)
        {
            LinkLabel link = new LinkLabel { Text = text, AutoSize = true, Margin = new Padding(8, 6, 4, 0) };
            // LinkLabel raises LinkClicked rather than Click, so the handler is wrapped to take
            // the same EventHandler that the menu items take.
            link.LinkClicked += (sender, e) => click(sender, e);
            return link;
        }

        private void AddSection(out GroupBarItem item, out GroupView view, string text, Control content, params LinkLabel[] links)
        {
            // item and view are out parameters, which a lambda cannot capture, so the item is
            // copied into the local section for the handler below.
            GroupBarItem section = item = new GroupBarItem { Text = text, Client = view = new GroupView() };
            view.Controls.AddRange(links);
            content.Dock = DockStyle.Fill;
            // Every section's content sits filled in the same right-hand panel; only the
            // visibility set below decides which one shows.
            this.splitContainer1.Panel2.Controls.Add(content);
            this.groupBar1.GroupBarItems.Add(item);
            // Each section adds its own handler, so every selection updates all contents and
            // leaves only the selected section's content visible.
            this.groupBar1.GroupBarItemSelected += (sender, e) => content.Visible = this.groupBar1.GroupBarItems[this.groupBar1.SelectedItem] == section;
        }

        internal void LoadLists()
        {
            // Each query selects Id first and, for lists with check boxes, Active second.
            Sql.Fill(this.listView1, this.Query("SELECT Id, Active, Name, Email, Server, Port FROM Accounts"));
            // Exclusions with GroupId 0 have no group to join, so IFNULL shows "(all groups)".
            Sql.Fill(this.listView2, this.Query("SELECT x.Id, x.Active, Email, IFNULL(Name, '(all groups)') FROM Exclusions x LEFT JOIN Groups g ON g.Id = GroupId"));
            // Messages are listed in id order; only the Drafts query uses the order chosen in
            // SortDrafts.
            Sql.Fill(this.listViewMessages, this.Query(MessagesQuery + "m.Id", 0));
            Sql.Fill(this.listViewDrafts2, this.Query(MessagesQuery + this.DraftSortField + " " + this.DraftSortOrder, 1));
            Sql.Fill(this.listViewDownloadSignatures, this.Query("SELECT Id, Active, Name, Body, Html FROM Signatures"));
            Sql.Fill(this.listViewSendingHistory, this.Query("SELECT Id, Sent, Email, Subject, Status FROM History ORDER BY Id DESC"));
            // The group tabs are rebuilt from scratch, so the selected index is saved here and
            // restored afterwards.
            int selected = this.tabControlGroupMail.SelectedIndex;
            this.tabControlGroupMail.SelectedIndex = -1;
            this.tabControlGroupMail.TabPages.Clear();
            foreach (DataRow group in this.Query("SELECT Id, Name, Active FROM Groups").Rows)
            {
                // Each reload makes a new list for each group, and all of them share
                // contextMenuGroup, which is why that menu finds its list through the selected
                // tab.
                ListView list = this.List(new ListViewColumnSorter(), null, "E-mail", "Name", "City", "Country", "Phone");
                list.ContextMenuStrip = this.contextMenuGroup;
                Sql.Fill(list, this.Query("SELECT Id, Email, Name, City, Country, Phone FROM Emails WHERE GroupId = @0", group["Id"]));
                // The group id goes into the tab's Tag as text, where ForGroup, MarkGroups and the
                // address dialogs read it; " [send]" is added only when Active is the text "1".
                TabPage page = new TabPage(group["Name"] + (group["Active"].Equals("1") ? " [send]" : string.Empty)) { Tag = group["Id"].ToString(), Controls = { list } };
                // Double-clicking edits the first selected address of this group.
                list.DoubleClick += this.Edit(list, id => new AddEditEmail(this, id, (string)page.Tag));
                this.tabControlGroupMail.TabPages.Add(page);
            }
            // Clamps the old index to the new tab count: index 4 with three tabs gives 2.
            this.tabControlGroupMail.SelectedIndex = Math.Max(0, Math.Min(selected, this.tabControlGroupMail.TabCount - 1));
        }

        private DataTable Query(string sql, params object[] values)
        {
            // Fills a new DataSet from the SQL and returns its first table, while also storing the
            // command, adapter, set and table in the shared fields.
            this.DbCommand = Sql.Command(this.DbConnection, sql, values);
            this.DbDataAdapter = new SQLiteDataAdapter(this.DbCommand);
            this.DataSet = new DataSet();
            this.DbDataAdapter.Fill(this.DataSet);
            return this.DataTable = this.DataSet.Tables[0];
        }

        private void Execute(string sql, params object[] values)
        {
            // Every change made through Execute reloads all lists.
            Sql.Execute(this.DbConnection, sql, values);
            this.LoadLists();
        }

        /// <summary>
        /// Runs the SQL for each selected item, with the item's id as @0 and the values after it.
        /// </summary>
        private EventHandler ForSelected(ListView list, string sql, params object[] values)
        {
            return (sender, e) =>
            {
                foreach (ListViewItem item in list.SelectedItems)
                {
                    // @0 is the item's Tag, and the extra values follow as @1 and onward;
                    // SetActive passes its flag as @1.
                    Sql.Execute(this.DbConnection, sql, new[] { item.Tag }.Concat(values).ToArray());
                }
                // The lists are reloaded once after all items, not once per item.
                this.LoadLists();
            };
        }

        private EventHandler SetActive(ListView list, string table, int active)
        {
            // E.g. active 0 with two rows selected runs the update twice, each time with @1 = 0.
            return this.ForSelected(list, "UPDATE " + table + " SET Active = @1 WHERE Id = @0", active);
        }

        private void Open(Form dialog)
        {
            // The dialog is modal; the lists are reloaded after it closes, whether it saved or was
            // cancelled.
            dialog.ShowDialog(this);
            dialog.Dispose();
            this.LoadLists();
        }

        private EventHandler Edit(ListView list, Func<string, Form> dialog)
        {
            return (sender, e) =>
            {
                // Only the first selected item is edited; with none selected, nothing opens.
                if (list.SelectedItems.Count > 0)
                {
                    this.Open(dialog((string)list.SelectedItems[0].Tag));
                }
            };
        }

        private EventHandler ForGroup(Func<string, Form> dialog)
        {
            return (sender, e) =>
            {
                // With no group tab, as before any group exists, nothing opens.
                if (this.tabControlGroupMail.SelectedTab != null)
                {
                    this.Open(dialog((string)this.tabControlGroupMail.SelectedTab.Tag));
                }
            };
        }

        private EventHandler MarkGroups(string active, bool selectedOnly)
        {
            // A null @1 updates every group. With selectedOnly and a selected tab, only that group
            // changes; with no tab, the empty string matches no integer Id, so nothing changes.
            return (sender, e) => this.Execute("UPDATE Groups SET Active = @0 WHERE @1 IS NULL OR Id = @1", active, selectedOnly ? this.tabControlGroupMail.SelectedTab?.Tag ?? string.Empty : null);
        }

        private void ImportFiles(Action<string[]> import)
        {
            // The dialog is disposed after use; cancelling imports nothing.
            using (OpenFileDialog dialog = new OpenFileDialog { Multiselect = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    import(dialog.FileNames);
                }
            }
        }

        private void ImportExclusions(string[] fileNames)
        {
            foreach (string line in fileNames.SelectMany(File.ReadAllLines).Select(line => line.Trim()).Where(IsEmail))
            {
                // GroupId 0 makes each imported exclusion apply to all groups, and Active takes
                // its default of 1. Existing rows are not checked, so an address imported again
                // gets a second row.
                Sql.Execute(this.DbConnection, "INSERT INTO Exclusions (Email, GroupId) VALUES (@0, 0)", line);
            }
            this.LoadLists();
        }

        private void ImportSignatures(string[] fileNames)
        {
            foreach (string fileName in fileNames)
            {
                string text = File.ReadAllText(fileName);
                // A name ending in .htm or .html, in any letter case, counts as HTML.
                bool html = Regex.IsMatch(fileName, @"\.html?$", RegexOptions.IgnoreCase);
                // The file's text goes into Html for HTML files and into Body otherwise, and the
                // other column gets an empty string; the file name without its extension becomes
                // the signature's name.
                Sql.Save(this.DbConnection, "Signatures", null, "Name, Body, Html", Path.GetFileNameWithoutExtension(fileName), html ? string.Empty : text, html ? text : string.Empty);
            }
            this.LoadLists();
        }

        private void SortDrafts(object sender, ColumnClickEventArgs e)
        {
            // List column 0 (Subject) maps to result column 3 of MessagesQuery, and column 1
            // (Attachments) maps to 4.
            string field = (e.Column + 3).ToString();
            // Clicking the sorted column while it is ascending switches to DESC; any other click,
            // including a third click on the same column, gives ASC.
            this.DraftSortOrder = field == this.DraftSortField && this.DraftSortOrder == "ASC" ? "DESC" : "ASC";
            this.DraftSortField = field;
            this.LoadLists();
        }

        private void StartSending(object sender, EventArgs e)
        {
            // A second click while a run is active does nothing.
            if (this.isSending)
            {
                return;
            }
            // The three tables are read here on the UI thread and handed to the thread, which
            // sends from this snapshot; later edits do not change a run in progress.
            DataTable accounts = this.Query("SELECT * FROM Accounts WHERE Active = 1");
            // Only active, non-draft messages are read. The signature is joined only while it is
            // active, otherwise both signature parts are empty strings. Files joins the message's
            // attachment paths with '|', or is null when the message has none.
            DataTable messages = this.Query("SELECT m.*, IFNULL(s.Body, '') SignText, IFNULL(s.Html, '') SignHtml, (SELECT GROUP_CONCAT(Path, '|') FROM Attachments WHERE MessageId = m.Id) Files " +
                "FROM Messages m LEFT JOIN Signatures s ON s.Id = SignatureId AND s.Active = 1 WHERE m.Active = 1 AND Draft = 0");
            // Addresses in groups marked '1', minus those with an active exclusion whose e-mail
            // matches case-insensitively and whose GroupId is 0 or the address's own group.
            DataTable emails = this.Query(
                "SELECT e.Email, IFNULL(e.Name, '') Name, g.Name GroupName FROM Emails e JOIN Groups g ON g.Id = GroupId WHERE g.Active = '1' AND NOT EXISTS " +
                "(SELECT 1 FROM Exclusions x WHERE x.Active = 1 AND x.Email = e.Email COLLATE NOCASE AND x.GroupId IN (0, e.GroupId))");
            // The checks run in this order, so only the first missing item is named; a marked
            // group with no addresses still starts a run that handles zero mails.
            string missing = accounts.Rows.Count == 0 ? "no account is active" : messages.Rows.Count == 0 ? "no message is active"
                : this.Query("SELECT 1 FROM Groups WHERE Active = '1'").Rows.Count == 0 ? "no group is marked to send" : null;
            if (missing != null)
            {
                MessageBox.Show(this, "Sending does not start: " + missing + ".", this.Text);
                return;
            }
            this.isSending = true;
            this.sentCount = 0;
            this.listViewSendingNow.Items.Clear();
            // Index 5 is the Sending section.
            this.groupBar1.SelectedItem = 5;
            // A background thread does not keep the process alive after the window closes.
            this.sendThread = new Thread(() => this.Send(accounts, messages, emails)) { IsBackground = true };
            this.sendThread.Start();
        }

        /// <summary>
        /// Sends every message to every address, one message after another; 2 messages and 3
        /// addresses make 6 mails unless the run is stopped.
        /// </summary>
        private void Send(DataTable accounts, DataTable messages, DataTable emails)
        {
            // Counter for taking the accounts in turn; it keeps counting across messages.
            int turn = 0;
            foreach (DataRow message in messages.Rows)
            {
                // TakeWhile reads isSending before each address, so Stop ends the run after the
                // current mail, and later messages then find no addresses.
                foreach (DataRow email in emails.Rows.Cast<DataRow>().TakeWhile(row => this.isSending))
                {
                    // The message's own account is used when it is among the active accounts.
                    // Otherwise, as with id 0, the active accounts are taken in turn: with 3
                    // accounts the mails use rows 0, 1, 2, 0 and so on.
                    DataRow account = accounts.Select("Id = " + message["AccountId"]).FirstOrDefault() ?? accounts.Rows[turn++ % accounts.Rows.Count];
                    // Invoke waits for the UI thread, so each row is listed before its mail is
                    // sent.
                    this.Invoke(new InsertToSendListCallback(this.InsertToSendList), account["Name"], email["Email"], email["Name"], email["GroupName"]);
                    string html = (string)message["Html"];
                    // Ssl was stored as 1 or 0 and comes back as a 64-bit integer, hence the
                    // comparison with 1L; the password is decrypted from its stored Base64 for
                    // each mail.
                    string status = SendMail((string)account["Server"], Convert.ToInt32(account["Port"]), account["Ssl"].Equals(1L), (string)account["UserName"], new Crypto().Decrypt((string)account["Password"]), () =>
                    {
                        // A non-empty Html body is sent as HTML with the HTML signature after a
                        // <br>; otherwise the text body goes out with the text signature on a new
                        // line.
                        string body = html != string.Empty ? html + "<br>" + message["SignHtml"] : message["Body"] + "\r\n" + message["SignText"];
                        MailMessage mail = new MailMessage((string)account["Email"], (string)email["Email"], (string)message["Subject"], body) { IsBodyHtml = html != string.Empty };
                        // Files is null when the message has no attachments; its ToString is then
                        // empty, and no attachment is added.
                        foreach (string path in message["Files"].ToString().Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            mail.Attachments.Add(new Attachment(path));
                        }
                        return mail;
                    });
                    // Writes the History row on the UI thread; Execute there also reloads every
                    // list.
                    this.Invoke(new InsertTextMailCallback(this.InsertTextMail), email["Email"], message["Subject"], status, message["Id"].ToString());
                    this.Invoke(new MakeCountCallback(this.MakeCount));
                }
            }
            // Runs when the loops end, whether every mail went out or Stop was used.
            this.Invoke(new SetVariableCallback(this.SetVariable), "Sending ended.");
        }

        private void InsertToSendList(string Account, string EmailAddres, string Name, string Group)
        {
            this.listViewSendingNow.Items.Add(new ListViewItem(new[] { Account, EmailAddres, Name, Group }));
        }

        private void InsertTextMail(string AddressEmail, string TextMail, string EmailStatus, string MessageUID)
        {
            // @0 to @3 fill Email, Subject, Status and MessageId; the NULL id lets SQLite assign
            // one, and Sent gets the local time.
            this.Execute("INSERT INTO History VALUES (NULL, datetime('now', 'localtime'), @0, @1, @2, @3)", AddressEmail, TextMail, EmailStatus, MessageUID);
        }

        private void MakeCount()
        {
            // Runs on the UI thread once for each mail, sent or failed.
            this.label1.Text = "Sending... " + ++this.sentCount + " mails handled.";
        }

        private void SetVariable(string Why)
        {
            // Clears the flag so that StartSending can begin a new run.
            this.isSending = false;
            this.label1.Text = Why + " " + this.sentCount + " mails handled.";
        }
    }
}
