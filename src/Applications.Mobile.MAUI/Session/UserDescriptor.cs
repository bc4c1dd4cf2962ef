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
			Guid.TryParse(id, out userId);
			UserId = userId;

			var exp = false;
			var trial = true;
			Trial = trial;

			var nvc = HttpUtility.ParseQueryString(query);

			if(nvc.ContainsKey("start"))
			{
				Start = nvc["start"];
			}

			if (nvc.ContainsKey("expired") && bool.TryParse(nvc["expired"], out exp))
			{
				Expired = exp;
			}

			if (nvc.ContainsKey("trial") && bool.TryParse(nvc["trial"], out trial))
			{
				Trial = trial;
			}

			if(nvc.ContainsKey("display"))
			{
				DisplayName = nvc["display"];
			}

			if (nvc.ContainsKey("email"))
			{
				Email = nvc["email"];
			}
		}

		public string ToSafeUrl()
		{
			return Uri.EscapeDataString(JsonConvert.SerializeObject(this));
		}
	}
}
