/*
 * Opens an email composer by starting an Android send intent with recipients, subject, a plain
 * body and an optional HTML body. It throws InvalidOperationException when there is no activity to
 * start it from.
 */
using Applications.Mobile.MAUI.InternalBrowser;
using Applications.Mobile.MAUI.Mailto;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Collections.Generic;

namespace Applications.Mobile.MAUI.Platforms.Android.Impl
{
	/// <summary>
	/// Implementation of IMailTo for Android
	/// </summary>
	internal class MailTo : IMailTo
    {
        public void Create(List<string> emailAddresses, List<string> ccs, string subject, string body, string htmlBody)
        {
            var email = new global::Android.Content.Intent(global::Android.Content.Intent.ActionSend);

			email.SetFlags(global::Android.Content.ActivityFlags.NewTask);
			// Null or empty recipient and CC lists are skipped rather than sent as empty arrays.
			if (emailAddresses?.Count > 0)
            {
				email.PutExtra(global::Android.Content.Intent.ExtraEmail, emailAddresses.ToArray());
			}
			if (ccs?.Count > 0)
            {
				email.PutExtra(global::Android.Content.Intent.ExtraCc, ccs.ToArray());
			}
			// Subject and body are always set, even when null.
			email.PutExtra(global::Android.Content.Intent.ExtraSubject, subject);
			email.PutExtra(global::Android.Content.Intent.ExtraText, body);

            if(string.IsNullOrEmpty(htmlBody) == false)
            {
                email.PutExtra(global::Android.Content.Intent.ExtraHtmlText, htmlBody);
			}

			// The message/rfc822 type limits the choice to apps that handle email messages.
			email.SetType("message/rfc822");

			var activity = Platform.CurrentActivity;
			if (activity != null)
			{
				activity.StartActivity(email);
				return;
			}

			throw new InvalidOperationException("Current activity is null.");
		}
	}
}
