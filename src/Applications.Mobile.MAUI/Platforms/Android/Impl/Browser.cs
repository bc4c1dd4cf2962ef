/*
 * Opens a URL in an Android Custom Tab attached to the current activity, with the page title
 * hidden. If that fails for any reason, including there being no current activity, the catch falls
 * back to the system launcher.
 */
using AndroidX.Browser.CustomTabs;
using Applications.Mobile.MAUI.InternalBrowser;
using Microsoft.Maui.ApplicationModel;
using System;

namespace Applications.Mobile.MAUI.Platforms.Android.Impl
{
    /// <summary>
    /// Implementation of IBrowser for Android
    /// </summary>
    public class Browser : InternalBrowser.IBrowser
    {
        public void Close()
        {
            //Not needed in Android
        }

        public void Open(string url)
        {
            try
            {
                // Throwing on a missing activity routes that case into the launcher fallback
                // below.
                var customTabsManager = new CustomTabsActivityManager(Platform.CurrentActivity ?? throw new InvalidOperationException("Current activity is null."));

                var builder = new CustomTabsIntent.Builder();
                builder.SetShowTitle(false);

                var customTabsIntent = builder.Build();

                customTabsManager.LaunchUrl(url, customTabsIntent);
            }
            catch (Exception ex)
            {
                // Fallback to normal browser launch
                Launcher.OpenAsync(new Uri(url));
            }
        }
    }
}
