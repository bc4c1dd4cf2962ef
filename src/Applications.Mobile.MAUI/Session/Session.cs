/*
 * Holds one shared signed-in user descriptor and mirrors it as JSON in the preferences under one
 * key. Start loads it, or null when nothing is stored; Register sets it and stores it, or deletes
 * the stored copy for null.
 */
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace Applications.Mobile.MAUI.Session
{
	/// <summary>
	/// The signed-in user, kept in the preferences so that it survives a restart
	/// </summary>
	public class Session
	{
		private const string StoreKey = "session";

		public static Session Instance { get; } = new Session();

		public UserDescriptor Key { get; private set; }

		public bool HasKey => Key != null;

		public string Referer { get; } = string.Empty;

		public void Start()
		{
			var stored = Preferences.Get(StoreKey, string.Empty);
			Key = string.IsNullOrEmpty(stored) ? null : JsonConvert.DeserializeObject<UserDescriptor>(stored);
		}

		public void Register(UserDescriptor key)
		{
			Key = key;
			if (key == null)
			{
				Preferences.Remove(StoreKey);
			}
			else
			{
				Preferences.Set(StoreKey, JsonConvert.SerializeObject(key));
			}
		}

		/// <summary>
		/// Without clear, the stored copy stays, so the next Start signs the same user back in.
		/// </summary>
		public void Unregister(bool clear)
		{
			Key = null;
			if (clear)
			{
				Preferences.Remove(StoreKey);
			}
		}
	}
}
