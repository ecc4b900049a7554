/*
 * Compares values as doubles when both parse, else as text ignoring case in the current culture,
 * so "9" sorts before "10".
 */
using System;
using System.Collections;

namespace TabbedMailer
{
    public class NumberCaseInsensitiveComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return double.TryParse(x.ToString(), out double a) && double.TryParse(y.ToString(), out double b)
                ? a.CompareTo(b) : string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
