using Applications.Mobile.MAUI.BaseUrl;

namespace Applications.Mobile.MAUI.Platforms.Android.Impl
{
    /// <summary>
    /// Implementation of IBaseUrl for Android
    /// </summary>
    public class BaseUrl : IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/";
        }
    }
}
