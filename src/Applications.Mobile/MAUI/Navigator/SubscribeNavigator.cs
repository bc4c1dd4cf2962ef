/*
 * Opens the subscribe landing page for the current user in the external browser, optionally
 * carrying an anchor taken from the incoming URL's query.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Web;

using static Applications.Mobile.MAUI.Messaging.Messages;

namespace Applications.Mobile.MAUI.Navigator
{
    public class SubscribeNavigator : INavigator
    {
        public bool Override => true;

        public void Navigate(string url)
        {
            Uri uri = new Uri(url);
            Dictionary<string, string> queryString = HttpUtility.ParseQueryString(uri.Query);
            string anchor = string.Empty;

            if (queryString.ContainsKey("anchor"))
            {
                // The anchor is percent-encoded so it stays inside the t parameter instead of
                // becoming the outer URL's fragment.
                anchor = $"%23{queryString["anchor"]}";
            }

            uri = new Uri($"https://www.service.example/Landing/ExtensionSuccess/{Session.Session.Instance.Key.UserId}?t=/Subscribe%3Fm%3D{RegisteredNavigator.GetPlatformName()}{anchor}");
            WeakReferenceMessenger.Default.Send(new ExternalBrowserOpenMessage(uri.ToString()));
        }
    }
}
