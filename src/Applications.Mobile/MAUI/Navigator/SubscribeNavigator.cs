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
            Uri _url = new Uri(url);
            Dictionary<string, string> queryString = HttpUtility.ParseQueryString(_url.Query);
            string anchor = string.Empty;

            if (queryString.ContainsKey("anchor"))
            {
                anchor = $"%23{queryString["anchor"]}";
            }

            _url = new Uri($"https://www.service.example/Landing/ExtensionSuccess/{Session.Session.Instance.Key.UserId}?t=/Subscribe%3Fm%3D{RegisteredNavigator.GetPlatformName()}{anchor}");
            WeakReferenceMessenger.Default.Send(new ExternalBrowserOpenMessage(_url.ToString()));
        }
    }
}
