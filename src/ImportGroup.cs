using System.Windows.Forms;
using System.Data.SQLite;
using System.Windows;
using System.ComponentModel;

namespace TabbedMailer
{
    /// <summary>
    /// Keeps its own SQLite connection and connection string, and holds a reference to the main
    /// form.
    /// </summary>
    public class ImportGroup : Form
    {
        private SQLiteConnection connection;
        private string connectionString;
        private Form1 mainForm;
        private string groupId;
        private IContainer components;
        private Label label11;
        private ComboBox comboBox1;
        private Label label12;
        /// <summary>
        /// This is internal rather than private, so other types in the assembly can read or set it
        /// directly.
        /// </summary>
        internal ComboBox SourceComboBox;
        private Button button1;
        private Label label13;
        private OpenFileDialog openFileDialog1;
        private Button button2;
        private Button button3;
        private SplitContainer splitContainer1;
        private Panel panel3;
        private Panel panel4;
        private ComboBox maxEmailTextBox;
        private ComboBox minEmailTextBox;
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
        private ComboBox minZodiaComboBox;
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

        /// <summary>
        /// The counts are passed as strings, ready to assign to a label's Text, so the caller does
        /// the formatting.
        /// </summary>
        public delegate void LabelSetAllCallback(string NumberImported);

        public delegate void LabelSetErrorCallback(string NumberError);

        public delegate void LabelSetNowCallback(string NumberNow);
    }
}
