/*
 * Performs an HTTP call described by a trackapp URL and reports the result through the messenger.
 * The query gives the target address, the verb, the form data and the name of a callback. The
 * response body is sent back in a CallbackMessage. An expired session restarts the session
 * instead, and any failure becomes an ErrorMessage.
 */
using static Applications.Mobile.MAUI.Messaging.Messages;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using ModernHttpClient;
using System;
using System.Net.Http;
using System.Text;
using System.Web;

namespace Applications.Mobile.MAUI.Navigator
{
    public class RegisteredNavigator : INavigator
    {
        public bool Override => true;

        /// <summary>
        /// Maps the MAUI platform name to the label sent in the Device header; WinUI is reported as
        /// UWP, and any platform not listed as Unknown.
        /// </summary>
        public static string GetPlatformName()
        {
            switch(DeviceInfo.Platform.ToString())
            {
                case "iOS":
                    return "iOS";
                case "Android":
                    return "Android";
                case "WinUI":
                    return "UWP";
                case "macOS":
                    return "macOS";
            }

            return "Unknown";
        }

        public async void Navigate(string url)
        {
            try
            {
                var uri = new Uri(url);
                var args = HttpUtility.ParseQueryString(uri.Query);
                var target = args["target"];
                // Only the exact value post selects POST; a missing or other type, even POST in
                // capitals, falls back to GET.
                var type = args.GetValueOrDefault("type") == "post" ? "post" : "get";
                var postData = args.ContainsKey("data") ? args["data"] : "";
                var callback = args.GetValueOrDefault("callback");

                string res = string.Empty;

                var handler = new NativeMessageHandler()
                {
                    Timeout = TimeSpan.FromMinutes(20)
                };

                using (HttpClient client = new HttpClient(handler))
                {
					// Every request carries the session user id, the platform label and the app
					// version as headers.
					client.DefaultRequestHeaders.Add("GuidAuth", Session.Session.Instance.Key.UserId.ToString());
                    client.DefaultRequestHeaders.Add("Device", GetPlatformName());
                    client.DefaultRequestHeaders.Add("Version", VersionTracking.CurrentVersion);

					if (type == "post")
                    {
                        var content = new StringContent(postData, Encoding.UTF8, "application/x-www-form-urlencoded");
                        var response = await client.PostAsync(target, content);
                        // A non-success status throws here, as GetStringAsync does for GET, so the
                        // catch turns it into an ErrorMessage.
                        response.EnsureSuccessStatusCode();
                        res = await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        res = await client.GetStringAsync(target);
                    }
                }

                // A body containing the exact text {"expired":true} restarts the session and sends
                // no callback.
                if (res.Contains("{\"expired\":true}"))
                {
                    Session.Session.Instance.Start();
                    return;
                }

                WeakReferenceMessenger.Default.Send(new CallbackMessage(new NavigatorInstructions()
                {
                    Function = callback,
                    Value = res
                }));
            }
            catch (Exception ex)
            {
                WeakReferenceMessenger.Default.Send(new ErrorMessage(ex.Message));
            }
        }
    }
}
