// Stand-in for ComponentOne's C1Editor and its tool strips (paid, served by no registry): the editor keeps
// the HTML as editable text; the tool strips only keep the forms' field types.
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
