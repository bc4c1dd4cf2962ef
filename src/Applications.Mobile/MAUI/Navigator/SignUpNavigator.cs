/*
 * Starts an external sign-up. It reads the provider from the incoming URL's query and sends an
 * ExternalBrowserOpenMessage whose login URL carries an encoded app redirect template, the
 * platform source, the build version, the referer and the device's UTC offset.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Web;
using System.Net;

using static Applications.Mobile.MAUI.Messaging.Messages;

namespace Applications.Mobile.MAUI.Navigator
{
    public class SignUpNavigator : INavigator
    {
        public bool Override => true;

        public void Navigate(string url)
        {
            Uri uri = new Uri(url);
            Dictionary<string, string> queryString = HttpUtility.ParseQueryString(uri.Query);

            TimeSpan offset = DateTimeOffset.Now.Offset;

            // The timezone is the whole hours plus ".5" for half-hour offsets: +5:30 gives "5.5",
            // -3:30 gives "-3.5", and +5:45 gives just "5".
            WeakReferenceMessenger.Default.Send(new ExternalBrowserOpenMessage(new Uri($"https://www.service.example/Login/{queryString["provider"]}?selectAccount=true&redirect=trackapp%3A%2F%2F%5BuserId%5D%3Fstart%3D%5Btarget%5D%26expired%3D%5Bexp%5D%26trial%3D%5Btrial%5D%26display%3D%5Bdisplay%5D%26email%3D%5Bemail%5D&source={RegisteredNavigator.GetPlatformName()}App&version={AppInfo.BuildString}&onexpire=login&errorRedirect=trackapp://0&referer={WebUtility.UrlEncode(Session.Session.Instance.Referer)}&timezone={offset.Hours}{((Math.Abs(offset.Minutes) == 30) ? ".5" : string.Empty)}").ToString()));
        }
    }
}
