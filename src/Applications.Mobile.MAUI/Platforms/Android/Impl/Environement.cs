/*
 * Supplies Android-specific values: store product codes for purchase keys, and the relative start
 * page. The start page depends on whether the session has a key, whether that key is expired and
 * what start value the user descriptor holds.
 */
using Applications.Mobile.MAUI.Session;

namespace Applications.Mobile.MAUI.Platforms.Android.Impl
{
    public class Environement : IEnvironement
    {
        public string GetProductCode(string key)
        {
            string code;

            switch (key)
            {
                case "premium.monthly.trial_cc":
                    code = "501";
				    break;
			    case "premium.monthly":
					code = "147";
				    break;
			    case "premium.annual":
					code = "157";
				    break;
			    case "plus.monthly":
					code = "148";
				    break;
			    case "plus.annual":
					code = "168";
				    break;
			    // Any unknown or null key gets the same code as premium.annual.
			    default:
					code = "157";
				    break;
            }

            return code;
		}

		public string GetStart()
		{
            string start = "external.html?start=signup";
			if (Session.Session.Instance.HasKey)
            {
                var userDescriptor = Session.Session.Instance.Key;
                if(userDescriptor.Expired)
                {
                    start = "external.html?start=expired";
                }
                else
                {
                    start = "outbox";
                    // A Start value containing start in any case, such as AppStart, picks the
                    // start page; otherwise outbox is used, giving
                    // internal.html?start=outbox&session=...
                    if(userDescriptor.Start != null && userDescriptor.Start.ToLower().Contains("start"))
                    {
						start = "start";
                    }
                    start = $"internal.html?start={start}&session={userDescriptor.ToSafeUrl()}";
                }
            }

            return start;
        }
    }
}
