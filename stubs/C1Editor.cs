// Stand-in for ComponentOne's C1Editor and its tool strips (a paid library that no registry here serves).
// The editor keeps the HTML as editable text; the tool strips exist so the forms' fields keep their types.
using System.Windows.Forms;

namespace C1.Win.C1Editor
{
    public class C1Editor : TextBox
    {
        public C1Editor()
        {
            this.Multiline = true;
            this.AcceptsReturn = true;
        }
    }
}

namespace C1.Win.C1Editor.ToolStrips
{
    public class C1EditorToolStripMain : ToolStrip
    {
    }

    public class C1EditorToolStripObjects : ToolStrip
    {
    }

    public class C1EditorToolStripStyle : ToolStrip
    {
    }

    public class C1EditorToolStripTable : ToolStrip
    {
    }
}
