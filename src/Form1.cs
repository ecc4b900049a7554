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
    /// <summary>
    /// Main window that holds the shared database objects, the sorters for its list views and the
    /// state of a send in progress.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// These are internal so other forms in the assembly can use them, which means more than
        /// one type can touch this connection and command.
        /// </summary>
        internal SQLiteConnection DbConnection;
        internal SQLiteCommand DbCommand;
        internal SQLiteDataAdapter DbDataAdapter;
        /// <summary>
        /// Inside Form1 the names DataSet and DataTable refer to these fields, and C# falls back to
        /// the types only where a type is required.
        /// </summary>
        internal DataSet DataSet;
        internal DataTable DataTable;
        private ListViewColumnSorter columnSorter1;
        private ListViewColumnSorter columnSorter2;
        private ListViewColumnSorter columnSorter3;
        private ListViewColumnSorter columnSorter4;
        private ListViewColumnSorter columnSorter5;
        private string databasePath;
        /// <summary>
        /// Controls must not be touched directly from this thread. Use Invoke through the callback
        /// delegates declared below.
        /// </summary>
        private Thread sendThread;
        private bool isSending;
        private string selectedId;
        private string selectedName;
        private int selectedIndex;
        private ListView activeListView;
        private string sortField;
        private string sortOrder;
        /// <summary>
        /// These are public, so code outside Form1 can change the draft sort field and order.
        /// </summary>
        public string DraftSortField;
        public string DraftSortOrder;
        private int currentCount;
        private string currentDraft;
        private ListView listViewDrafts;
        private string statusText;
        private string reportText;
        /// <summary>
        /// This is public and typed as a string.
        /// </summary>
        public string IsSendWork;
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
        /// <summary>
        /// This is public, so code outside Form1 can reach the list directly. Calls from a non-UI
        /// thread still need Invoke.
        /// </summary>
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

        /// <summary>
        /// Named delegate types are needed because Control.Invoke takes a Delegate. Each one
        /// matches the parameters of the UI update it marshals.
        /// </summary>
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
    }
}
