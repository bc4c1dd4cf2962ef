/*
 * Holds a user's session profile, built by Init from a link's id and query string. ToSafeUrl
 * serializes the properties set at that point to URL-escaped JSON.
 */
using Newtonsoft.Json;
using System;
using System.Web;

namespace Applications.Mobile.MAUI.Session
{
	public class UserDescriptor
	{
		public Guid UserId { get; set; }

		public bool Expired { get; set; }

		public string Start { get; set; }

		public bool Trial { get; set; }

		public string DisplayName { get; set; }

		public string Email { get; set; }

		public void Init(string id, string query)
		{
			Guid userId = Guid.Empty;
			// An id that is not a valid Guid leaves UserId as Guid.Empty.
			Guid.TryParse(id, out userId);
			UserId = userId;

			var exp = false;
			// Trial starts as true and Expired as false. A value that bool.TryParse rejects, such
			// as "1", keeps these defaults.
			var trial = true;
			Trial = trial;

			var args = HttpUtility.ParseQueryString(query);

			if(args.ContainsKey("start"))
			{
				Start = args["start"];
			}

			if (args.ContainsKey("expired") && bool.TryParse(args["expired"], out exp))
			{
				Expired = exp;
			}

			if (args.ContainsKey("trial") && bool.TryParse(args["trial"], out trial))
			{
				Trial = trial;
			}

			if(args.ContainsKey("display"))
			{
				DisplayName = args["display"];
			}

			if (args.ContainsKey("email"))
			{
				Email = args["email"];
			}
		}

		public string ToSafeUrl()
		{
			return Uri.EscapeDataString(JsonConvert.SerializeObject(this));
		}
	}
}
