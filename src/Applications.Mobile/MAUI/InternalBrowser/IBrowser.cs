/*
 * Contract for opening a URL in a browser and closing it again.
 */
namespace Applications.Mobile.MAUI.InternalBrowser
{
    public interface IBrowser
    {
        void Open(string url);
        void Close();
    }


}
