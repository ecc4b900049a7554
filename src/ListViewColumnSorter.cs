/*
 * Sorts a ListView by the clicked column, and a repeat click reverses the direction. Column 0 of a
 * list with check boxes, or else with a small image list, is handed to a separate comparer. Every
 * other column, and column 0 of a plain list, goes through NumberCaseInsensitiveComparer.
 */
using System.Collections;
using System.Windows.Forms;

namespace TabbedMailer
{
    public class ListViewColumnSorter : IComparer
    {
        private int sortColumn;
        private SortOrder order;

        public void ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The order turns descending only when the same column is clicked while ascending. A
            // new column, or the first click when the order is still None, gives ascending.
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
            int result = this.sortColumn == 0 && first != null ? first.Compare(a, b) : new NumberCaseInsensitiveComparer().Compare(a.SubItems[this.sortColumn].Text, b.SubItems[this.sortColumn].Text);
            return this.order == SortOrder.Descending ? -result : result;
        }
    }
}
