/*
 * Chooses which navigator handles a URL. Create parses the URL and sends file pages to the no-op
 * navigator. When there is no internet, every other URL goes to the offline navigator; otherwise
 * the choice follows the scheme. Custom trackapp URLs are further split on their authority. The
 * navigators are the shared singletons injected through the constructor, so the same instance
 * serves every call.
 */
using System;

namespace Applications.Mobile.MAUI.Navigator
{
	public class Factory
	{
		public bool Override { get; set; }

		private readonly Dummy _dummyNavigator;
		private readonly NoNetworkNavigator _noNetworkNavigator;
		private readonly LegacyNavigator _legacyNavigator;
		private readonly MailToNavigator _mailToNavigator;
		private readonly MapNavigator _mapNavigator;
		private readonly SignUpNavigator _signUpNavigator;
		private readonly SubscribeNavigator _subscribeNavigator;
		private readonly IAPNavigator _iapNavigator;
		private readonly SignOutNavigator _signOutNavigator;
		private readonly RegisteredNavigator _registeredNavigator;
		private readonly PreferenceNavigator _preferenceNavigator;

        public Factory(Dummy dummyNavigator, NoNetworkNavigator noNetworkNavigator, LegacyNavigator legacyNavigator, MailToNavigator mailToNavigator, MapNavigator mapNavigator, SignUpNavigator signUpNavigator, SubscribeNavigator subscribeNavigator, IAPNavigator iapNavigator, SignOutNavigator signOutNavigator, RegisteredNavigator registeredNavigator, PreferenceNavigator preferenceNavigator)
        {
            _dummyNavigator = dummyNavigator;
            _noNetworkNavigator = noNetworkNavigator;
            _legacyNavigator = legacyNavigator;
            _mailToNavigator = mailToNavigator;
            _mapNavigator = mapNavigator;
            _signUpNavigator = signUpNavigator;
            _subscribeNavigator = subscribeNavigator;
            _iapNavigator = iapNavigator;
            _signOutNavigator = signOutNavigator;
            _registeredNavigator = registeredNavigator;
            _preferenceNavigator = preferenceNavigator;
        }

		public INavigator Create(string url)
		{
			// new Uri throws for relative or malformed strings, so callers must pass absolute
			// URLs.
			var uri = new Uri(url);
			// This is checked before connectivity, so local file pages still resolve to the no-op
			// navigator while offline.
			if(uri.Scheme == "file")
			{
				return _dummyNavigator;
			}

			if (Microsoft.Maui.Networking.Connectivity.Current.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
			{
				return _noNetworkNavigator;
			}

			switch (uri.Scheme)
            {
                case "http":
                case "https":
					return _legacyNavigator;
                case "mailto":
					return _mailToNavigator;
                case "trackapp":
					return CreateTrackAppNavigator(uri.Authority);
				default:
                    return _dummyNavigator;
			}
		}

		private INavigator CreateTrackAppNavigator(string authority)
        {
            switch(authority)
            {
                case "map":
                    return _mapNavigator;
                case "signup":
                    return _signUpNavigator;
				case "subscribe":
					return _subscribeNavigator;
				case "iap":
					return _iapNavigator;
				case "signout":
					return _signOutNavigator;
				case "pref":
					return _preferenceNavigator;
				default:
                    return _registeredNavigator;
			}
        }
    }
}
