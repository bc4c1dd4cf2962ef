/*
 * Declares one parameterless method that returns a string, so implementations can vary behind the
 * interface.
 */
namespace Applications.Mobile.MAUI.BaseUrl
{
    public interface IBaseUrl
    {
        string Get();
    }
}
