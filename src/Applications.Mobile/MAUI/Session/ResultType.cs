/*
 * Lists four result kinds; the enum's zero default is Redirect, not None.
 */
namespace Applications.Mobile.MAUI.Session
{
    public enum ResultType
    {
        Redirect,
        Notification,
        Error,
        None
    }
}
