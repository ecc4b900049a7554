// Stand-in for the maker's product key check, which is not in the project's files and can't be had.
// It refuses every key, so nothing can mark the program registered.
namespace TabbedMailer
{
    internal static class ProductKeyCheck
    {
        internal static bool IsValid(string key)
        {
            return false;
        }
    }
}
