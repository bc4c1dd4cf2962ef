/*
 * Reports a store purchase receipt to a billing endpoint and returns whether it was accepted.
 * GooglePayload is the JSON body; its property names are serialized as written, so renaming one
 * changes the wire format.
 */
using Applications.Mobile.MAUI.IAP;
using Applications.Mobile.MAUI.Session;
using ModernHttpClient;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Applications.Mobile.MAUI.Platforms.Android.Impl
{
	public class GooglePayload
	{
		public string? receipt { get; set; }
		public Guid user { get; set; }
		public string? package { get; set; }
		public string? sa { get; set; }
		public string? key { get; set; }
	}

	/// <summary>
	/// Implementation of IPN for Android
	/// </summary>
	internal class IPN : IIPN
    {
        public bool Report(Payload payload)
        {
            // StartNew with an async lambda yields a task of a task. The Wait covers only the
            // outer one, and Result.Result then blocks until the inner request completes, so
            // Report blocks its caller.
            var t = Task.Factory.StartNew(async () =>
            {
                try
                {
                    using (HttpClient client = new HttpClient(new NativeMessageHandler()))
                    {
                        var data = new GooglePayload()
                        {
                            receipt = payload.Receipt,
                            user = Session.Session.Instance.Key.UserId,
                            package = Microsoft.Maui.ApplicationModel.AppInfo.PackageName,
                            key = payload.ProductId,
                            sa = "trackapp.io.json"
                        };

                        var json = JsonConvert.SerializeObject(data);
                        var ipnData = new StringContent(json, Encoding.UTF8, "application/json");
						var res = await client.PostAsync("https://www.billing-service.example/IPN/GooglePlayApp", ipnData);
                        // Only status 200 counts as success; other codes and any exception give
                        // false.
                        return res.StatusCode == HttpStatusCode.OK;
                    }
                }
                catch (Exception ex)
                {
                    return false;
                }
			});

            t.Wait();
			return t.Result.Result;
		}
    }
}
