/*
 * Opens mailto URLs through the system launcher; the returned task is not awaited, so Navigate
 * returns at once.
 */
using Microsoft.Maui.ApplicationModel;
using System;

namespace Applications.Mobile.MAUI.Navigator
{
	public class MailToNavigator : INavigator
	{
        public bool Override => true;

        public void Navigate(string url)
		{
			Launcher.OpenAsync(new Uri(url));
		}
	}
}
