using System.Collections;

namespace TabbedMailer
{
    public partial class ImageTextComparer : IComparer
    {
        /// <summary>
        /// This implements the non-generic IComparer, which is the type ListView.ListViewItemSorter
        /// accepts, so Compare receives object arguments that have to be cast.
        /// </summary>
        private NumberCaseInsensitiveComparer comparer;
    }
}
