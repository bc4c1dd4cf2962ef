/*
 * Writes or deletes an app preference described by a URL's query string, logging each step to the
 * console. The key parameter names the preference. remove=true deletes it; otherwise a non-empty
 * value is stored and then read back for the log.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Storage;
using System.Web;

namespace Applications.Mobile.MAUI.Navigator
{
	public class PreferenceNavigator : INavigator
	{
        public bool Override => true;

        public void Navigate(string url)
		{
			try
			{
				Console.WriteLine($"[DEBUG] PreferenceNavigator: Received URL: {url}");
				var uri = new Uri(url);
				var args = HttpUtility.ParseQueryString(uri.Query);
				var key = args.GetValueOrDefault("key");
				var value = args.GetValueOrDefault("value");
				var remove = args.GetValueOrDefault("remove");

				Console.WriteLine($"[DEBUG] PreferenceNavigator: key={key}, value={value}, remove={remove}");

				// Without a key nothing is changed, whatever value or remove say.
				if (string.IsNullOrEmpty(key))
				{
					Console.WriteLine("[DEBUG] PreferenceNavigator: Key is null or empty, returning");
					return;
				}

				// Remove wins over value and is matched case-insensitively:
				// key=theme&value=dark&remove=TRUE deletes theme rather than setting it.
				if (!string.IsNullOrEmpty(remove) && remove.ToLowerInvariant() == "true")
				{
					Console.WriteLine($"[DEBUG] PreferenceNavigator: Removing preference '{key}'");
					Preferences.Remove(key);
					Console.WriteLine($"[DEBUG] PreferenceNavigator: Preference '{key}' removed successfully");
				}
				else if (!string.IsNullOrEmpty(value))
				{
					Console.WriteLine($"[DEBUG] PreferenceNavigator: Setting preference '{key}' = '{value}'");
					Preferences.Set(key, value);
					Console.WriteLine($"[DEBUG] PreferenceNavigator: Preference '{key}' set successfully");
					
					// Verify it was stored
					var stored = Preferences.Get(key, string.Empty);
					Console.WriteLine($"[DEBUG] PreferenceNavigator: Verification - stored value for '{key}' = '{stored}'");
				}
			}
			catch (Exception ex)
			{
				// Any failure, such as an unparsable URL, is only logged; nothing is rethrown to
				// the caller.
				Console.WriteLine($"[ERROR] PreferenceNavigator: Exception - {ex.Message}");
				Console.WriteLine($"[ERROR] PreferenceNavigator: Stack trace - {ex.StackTrace}");
			}
		}
	}
}
