/*
 * Answers whether navigation may go ahead: true when the device has internet access, or when the
 * URL carries the start=nonetwork marker even while offline.
 */
using System;
using Microsoft.Maui.Networking;

namespace Applications.Mobile.MAUI.Navigator
{
    public class CheckNetwork
    {
        public virtual bool Continue() => Continue(string.Empty);

        public virtual bool Continue(string url)
        {
            if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet && !url.Contains("start=nonetwork")) return false;
            return true;
        }
    }
}
