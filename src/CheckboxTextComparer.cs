/*
 * Orders list items by check state, unchecked first because false compares below true, and then by
 * text.
 */
using System.Collections;
using System.Windows.Forms;

namespace TabbedMailer
{
    public partial class CheckboxTextComparer : IComparer
    {
        private NumberCaseInsensitiveComparer comparer = new NumberCaseInsensitiveComparer();

        public int Compare(object x, object y)
        {
            ListViewItem a = (ListViewItem)x;
            ListViewItem b = (ListViewItem)y;
            int result = a.Checked.CompareTo(b.Checked);
            // Items with the same check state are ordered by their texts through the
            // NumberCaseInsensitiveComparer.
            return result != 0 ? result : this.comparer.Compare(a.Text, b.Text);
        }
    }
}
