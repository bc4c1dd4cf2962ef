/*
 * Handles http and https URLs; only those containing /signout do anything, and they are passed to
 * a newly created SignOutNavigator.
 */
using System;

namespace Applications.Mobile.MAUI.Navigator
{
	public class LegacyNavigator : INavigator
	{
        public bool Override => false;

        public void Navigate(string url)
		{
            // Legacy support - signout is handled by SignOutNavigator
            if(url.Contains("/signout"))
			{
                var signOutNav = new SignOutNavigator();
                signOutNav.Navigate(url);
            }
        }
	}
}
