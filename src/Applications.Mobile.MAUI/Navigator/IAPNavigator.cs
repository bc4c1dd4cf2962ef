/*
 * Starts an in-app purchase from a URL: the id query value is turned into a product code by the
 * environment helper and passed to Billing.PurchaseItem.
 */
using Applications.Mobile.MAUI.IAP;
using System;
using System.Web;

namespace Applications.Mobile.MAUI.Navigator
{
	public class IAPNavigator : INavigator
	{
		private IIPN _ipn;
		private Billing _billing;
		private IEnvironement _env;
		public IAPNavigator(IIPN ipn, Billing billing, IEnvironement env)
        {
			_ipn = ipn;
			_billing = billing;
			_env = env;
        }

		public bool Override => true;

		/// <summary>
		/// Being async void, it returns to the caller at the first await, before the purchase
		/// finishes.
		/// </summary>
		public async void Navigate(string url)
		{
			var uri = new Uri(url);
			var args = HttpUtility.ParseQueryString(uri.Query);

			var code = _env.GetProductCode(args.GetValueOrDefault("id"));
			await _billing.PurchaseItem(code, null);
		}
	}
}
