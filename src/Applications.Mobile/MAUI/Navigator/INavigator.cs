/*
 * Declares navigation to a URL string plus a read-only Override flag.
 */
namespace Applications.Mobile.MAUI.Navigator
{
    public interface INavigator
    {
        void Navigate(string url);
        bool Override { get; }
    }
}
