/*
 * Turns a link carrying lat and long query values into a Google Maps link centered on that point,
 * and sends it to the external browser through the shared messenger.
 */
using static Applications.Mobile.MAUI.Messaging.Messages;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Globalization;
using System.Web;

namespace Applications.Mobile.MAUI.Navigator
{
	public class MapNavigator : INavigator
	{
        public bool Override => true;

        public void Navigate(string url)
		{
			var uri = new Uri(url);
			var args = HttpUtility.ParseQueryString(uri.Query);
			double longitude = 0, latitude = 0;
			// A missing or unparsable value leaves the coordinate at 0.
			double.TryParse(args.GetValueOrDefault("lat"), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude);
			double.TryParse(args.GetValueOrDefault("long"), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude);
			// Invariant formatting keeps the dot separator, so 48.85 and 2.35 give
			// center=48.85,2.35 on any locale.
			var google_map_url = FormattableString.Invariant($"https://www.google.com/maps/@?api=1&map_action=map&center={latitude},{longitude}");
			WeakReferenceMessenger.Default.Send<ExternalBrowserOpenMessage>(new ExternalBrowserOpenMessage(google_map_url));
		}
	}
}
