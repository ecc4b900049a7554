using System.Collections;
using System.Windows.Forms;

namespace TabbedMailer
{
    /// <summary>
    /// Sorts a list by the column clicked last; a second click on the same column reverses the order.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        private readonly NumberCaseInsensitiveComparer comparer = new NumberCaseInsensitiveComparer();
        private int sortColumn;
        private SortOrder order;

        public void ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.order = e.Column == this.sortColumn && this.order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            this.sortColumn = e.Column;
            ((ListView)sender).ListViewItemSorter = this;
            ((ListView)sender).Sort();
        }

        public int Compare(object x, object y)
        {
            ListViewItem a = (ListViewItem)x;
            ListViewItem b = (ListViewItem)y;
            IComparer first = a.ListView.CheckBoxes ? (IComparer)new CheckboxTextComparer() : a.ListView.SmallImageList != null ? new ImageTextComparer() : null;
            int result = this.sortColumn == 0 && first != null ? first.Compare(a, b) : this.comparer.Compare(a.SubItems[this.sortColumn].Text, b.SubItems[this.sortColumn].Text);
            return this.order == SortOrder.Descending ? -result : result;
        }
    }
}
