/*
 * Drives Form1 end to end against a new SQLite file in a random temp folder. Tests click links and
 * menu items found by field name through reflection. Meanwhile a timer gives each dialog that
 * opens a scripted step and records every message box's text in said. Helpers read private fields,
 * call private methods, fill dialog fields and write temporary HTML files. One test starts a local
 * SMTP server with python3's aiosmtpd to send real mail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TabbedMailer;
using Xunit;

// Click raises a link or menu item of Form1, the dialog that opens gets the step, message boxes are noted.
public class MailerTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own folder and database.
    /// </summary>
    private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    private readonly List<string> said = new List<string>();
    private readonly Form1 form;

    public MailerTests()
    {
        this.form = new Form1(this.folder + "/mailer.db");
        // Showing the form creates its handle and controls before any click reaches them.
        this.form.Show();
    }

    public void Dispose()
    {
        this.form.Close();
    }

    /// <summary>
    /// Reaches private and public instance members alike.
    /// </summary>
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// Returns dynamic so callers can use Text, PerformClick or Visible without casts. An unknown
    /// name makes GetField return null, and GetValue then throws.
    /// </summary>
    private static dynamic Field(object owner, string name)
    {
        return owner.GetType().GetField(name, Hidden).GetValue(owner);
    }

    /// <summary>
    /// pairs alternates field name and text and ends with the button to press. For example,
    /// Enter("textBox1", "News", "button1") sets textBox1 and clicks button1; the loop stops before
    /// the last entry for that reason.
    /// </summary>
    private static Action<Form> Enter(params string[] pairs)
    {
        return dialog =>
        {
            for (int i = 0; i < pairs.Length - 1; i += 2)
            {
                Field(dialog, pairs[i]).Text = pairs[i + 1];
            }
            Field(dialog, pairs.Last()).PerformClick();
        };
    }

    /// <summary>
    /// The click opens modal dialogs that block this call, so the timer works from inside their
    /// message loops. Every 50 ms it looks at the topmost open form and handles it.
    /// </summary>
    private void Click(string name, Action<Form> step = null)
    {
        bool busy = false;
        Timer timer = new Timer { Interval = 50, Enabled = true };
        timer.Tick += (sender, e) =>
        {
            Form top = Application.OpenForms.Cast<Form>().Last();
            // The message box is recognised by its type name, and its text is read from a private
            // field.
            if (top.GetType().Name == "MessageBoxForm")
            {
                this.said.Add(Field(top, "msgbox_text"));
                top.Close();
            }
            else if (!busy && top != this.form)
            {
                // busy blocks further posts until the reset queued behind step is processed. step
                // is then cleared, so it runs once and any dialog still open on later ticks is
                // closed.
                busy = step != null;
                top.BeginInvoke(step ?? (dialog => dialog.Close()), top);
                step = null;
                top.BeginInvoke(new Action(() => busy = false));
            }
        };
        // Both paths run for every name. A ToolStripItem is clicked, and OnLinkClicked runs on the
        // LinkLabel, or on a throwaway one when the target is a menu item, so only the real target
        // reaches Form1.
        object target = Field(this.form, name);
        (target as ToolStripItem)?.PerformClick();
        // OnLinkClicked is protected, so reflection raises LinkClicked without a mouse event.
        typeof(LinkLabel).GetMethod("OnLinkClicked", Hidden).Invoke(target as LinkLabel ?? new LinkLabel(), new object[] { new LinkLabelLinkClickedEventArgs(null) });
        // The timer is dropped only after every dialog the click opened has closed.
        timer.Dispose();
    }

    private static object Call(object owner, string method, params object[] values)
    {
        // The method is looked up by the arguments' runtime types, so no argument may be null;
        // params arrays must be passed as an actual array, such as new object[0].
        return owner.GetType().GetMethod(method, Hidden, null, values.Select(value => value.GetType()).ToArray(), null).Invoke(owner, values);
    }

    private string[] Texts(string list, int column = 0)
    {
        return ((ListView)Field(this.form, list)).Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray();
    }

    private string[] File(string text)
    {
        // GetTempFileName creates an empty file, and the text goes to a second path with .html
        // added. The path is wrapped in an array for methods that take a list of files.
        string path = Path.GetTempFileName() + ".html";
        System.IO.File.WriteAllText(path, text);
        return new[] { path };
    }

    [Fact]
    public void StartMakesTheTablesAndTheMenuShowsASection()
    {
        // Counts every schema entry made at start, tables and any indexes alike.
        Assert.Equal(8, ((DataTable)Call(this.form, "Query", "SELECT * FROM sqlite_master", new object[0])).Rows.Count);
        this.Click("consoleToolStripMenuItem");
        Assert.True(Field(this.form, "panel6").Visible && !Field(this.form, "listView1").Visible);
    }

    [Fact]
    public void SortingTakesNumbersAsNumbersAndCheckOrImageStateFirst()
    {
        ListView list = new ListView { CheckBoxes = true, Parent = this.form };
        list.Items.AddRange(new[] { new ListViewItem(new[] { "b", "10" }), new ListViewItem(new[] { "a", "9" }) { Checked = true, ImageIndex = 1 }, new ListViewItem(new[] { "C", "x" }) });
        ListViewColumnSorter sorter = new ListViewColumnSorter();
        // Column 1 compares "9" and "10" as numbers and "x" as text after both, so "a" comes
        // first.
        sorter.ColumnClick(list, new ColumnClickEventArgs(1));
        Assert.Equal("a", list.Items[0].Text);
        sorter.ColumnClick(list, new ColumnClickEventArgs(0));
        // Two clicks on column 0: the first ascends, the second, on the same column, descends.
        sorter.ColumnClick(list, new ColumnClickEventArgs(0));
        Assert.Equal("Cb", list.Items[1].Text + list.Items[2].Text);
        list.CheckBoxes = false;
        list.SmallImageList = new ImageList();
        // The same column again flips the order back to ascending, now through the image comparer,
        // since check boxes are off.
        sorter.ColumnClick(list, new ColumnClickEventArgs(0));
        Assert.Equal("a", list.Items[2].Text);
    }

    [Fact]
    public void AccountIsKeptWithItsPasswordEncryptedAndAnEmptyServerIsRefused()
    {
        // The first dialog lacks a server and is refused with one message. It stays open until the
        // timer's default close on a later tick.
        this.Click("linkLabelAddAccount", Enter("textBox2", "me@x.io", "button1"));
        this.Click("linkLabelAddAccount", Enter("textBox1", "Main", "textBox2", "me@x.io", "textBox3", "localhost", "textBox6", "secret", "button1"));
        Assert.Single(this.said);
        Assert.Equal(new[] { "Main" }, this.Texts("listView1"));
        string password = ((DataTable)Call(this.form, "Query", "SELECT Password FROM Accounts", new object[0])).Rows[0][0].ToString();
        // Only the encrypted form is stored, and Crypto must turn it back into the typed password.
        Assert.Equal("secret", new Crypto().Decrypt(password));
    }

    [Fact]
    public void GroupAndAddressAreAddedAndBadOnesRefused()
    {
        // A blank group name and "a@b" are each refused, which accounts for the two noted
        // messages.
        this.Click("linkLabelGroupMail", Enter("textBox1", " ", "button1"));
        this.Click("linkLabelGroupMail", Enter("textBox1", "Friends", "button1"));
        this.Click("linkLabelCreateEmail", Enter("textBox2", "a@b", "button1"));
        this.Click("linkLabelCreateEmail", Enter("textBox2", "a@x.io", "button1"));
        Assert.Equal(2, this.said.Count);
        // Each group gets its own tab whose first control lists its addresses.
        TabPage page = Field(this.form, "tabControlGroupMail").TabPages[0];
        Assert.Equal("Friends", page.Text);
        Assert.Equal("a@x.io", ((ListView)page.Controls[0]).Items[0].Text);
    }

    [Fact]
    public void ImportSkipsFaultyLinesAndExportWritesTheGroup()
    {
        this.Click("linkLabelGroupMail", Enter("textBox1", "Friends", "button1"));
        this.Click("linkLabelImportGroup", dialog =>
        {
            Field(dialog, "openFileDialog1").FileName = this.File("a@x.io,Rome\nbad,Oslo\nb@x.io,Oslo")[0];
            Field(dialog, "minCityComboBox").SelectedIndex = 2;
            Field(dialog, "button2").PerformClick();
            // Pumps messages until button2 is enabled again, which marks the import as finished.
            while (!Field(dialog, "button2").Enabled)
            {
                Application.DoEvents();
            }
            Assert.Equal("213", Field(dialog, "label16").Text + Field(dialog, "label17").Text + Field(dialog, "label18").Text);
        });
        this.Click("linkLabelExportGroup", dialog =>
        {
            Field(dialog, "FormatComboBox").SelectedIndex = 1;
            Enter("textBox1", this.folder + "/out", "button1")(dialog);
        });
        // The "bad" line is absent. Each kept line has email and city followed by nine empty
        // fields.
        Assert.Equal(new[] { "a@x.io;Rome;;;;;;;;;", "b@x.io;Oslo;;;;;;;;;" }, System.IO.File.ReadAllLines(this.folder + "/out"));
    }

    [Fact]
    public void ExclusionsAreAddedAndImported()
    {
        this.Click("linkLabelAddEmailExclusion", Enter("textBox1", "a@x.io", "button1"));
        // Called directly with a file list, bypassing the file dialog; "bad" is dropped.
        Call(this.form, "ImportExclusions", new object[] { this.File("b@x.io\nbad") });
        Assert.Equal(new[] { "a@x.io", "b@x.io" }, this.Texts("listView2"));
    }

    [Fact]
    public void MessageWithAttachmentAndDraftAreListedAndTheDraftMoves()
    {
        // A message with no text entered is refused, giving the only message noted in this test.
        this.Click("linkLabelCreateTextMessage", Enter("button1"));
        this.Click("linkLabelCreateTextMessage", Enter("textBox1", "News", "button1"));
        this.Click("linkLabelCreateTextMessage", Enter("textBox1", "Later", "button3"));
        // Selecting index 3 shows the fourth group bar item's client.
        Field(this.form, "groupBar1").SelectedItem = 3;
        Field(this.form, "listViewMessages").Items[0].Selected = true;
        this.Click("linkLabelAttachements", dialog => Call(dialog, "AddFiles", new object[] { this.File("x") }));
        Assert.Single(this.said);
        // Column 1 of the selected message reads "1" after one file is attached.
        Assert.Equal(new[] { "1" }, this.Texts("listViewMessages", 1));
        this.Click("draftsToolStripMenuItem");
        Field(this.form, "listViewDrafts2").Items[0].Selected = true;
        this.Click("moveToSentMessageToolStripMenuItem");
        // After the move, the draft "Later" is listed with "News".
        Assert.Equal(new[] { "News", "Later" }, this.Texts("listViewMessages"));
    }

    [Fact]
    public void SignaturesAreAddedAndImported()
    {
        this.Click("linkLabelCreateSignatureMessage", Enter("textBox1", "Plain", "textBox2", "Bye", "button1"));
        Call(this.form, "ImportSignatures", new object[] { this.File("<b>Bye</b>") });
        // The typed signature fills column 1 and the imported one column 2, each leaving the other
        // empty.
        Assert.Equal(new[] { "Bye", string.Empty }, this.Texts("listViewDownloadSignatures", 1));
        Assert.Equal(new[] { string.Empty, "<b>Bye</b>" }, this.Texts("listViewDownloadSignatures", 2));
    }

    [Fact]
    public void SendingSkipsExcludedAddressesAndKeepsTheHistory()
    {
        this.Click("linkLabel1");
        // With no account, sending is refused with a message before anything is sent.
        Assert.Contains("no account is active", this.said.Single());
        Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:2626") { UseShellExecute = false });
        Call(this.form, "Execute", "INSERT INTO Accounts VALUES (1, 'A', 'me@x.io', '127.0.0.1', 2626, '', @0, 0, 1); INSERT INTO Groups VALUES (1, 'F', '1'); INSERT INTO Emails (GroupId, Email) VALUES (1, 'a@x.io'), (1, 'b@x.io');" +
            "INSERT INTO Exclusions (Email, GroupId) VALUES ('A@x.io', 0); INSERT INTO Messages VALUES (1, 'News', 0, 0, '', '', 0, 1)", new object[] { new Crypto().Encrypt(string.Empty) });
        // Gives the SMTP server time to start listening before the send.
        System.Threading.Thread.Sleep(2000);
        this.Click("linkLabel1");
        // Sending keeps running after the click returns, so messages are pumped until isSending
        // clears.
        while (Field(this.form, "isSending"))
        {
            Application.DoEvents();
        }
        server.Kill();
        Assert.Equal(new[] { "b@x.io" }, this.Texts("listViewSendingHistory", 1));
        Assert.Equal(new[] { "Sent" }, this.Texts("listViewSendingHistory", 3));
    }

    [Fact]
    public void RegistrationRefusesEveryKey()
    {
        this.Click("aboutToolStripMenuItem", dialog =>
        {
            Enter("button1")(dialog);
            // A missing key and then a wrong one are each refused, since the key check refuses
            // every key.
            Enter("textBox1", "ABCD-1234", "button1")(dialog);
        });
        Assert.Equal(new[] { "Enter the product key.", "The product key is not valid." }, this.said);
    }
}
