/*
 * Hosts the MAUI app on Android as a single-task launcher activity registered for trackapp: links.
 * OnNewIntent turns such a link into a cancel message or a UserDescriptorMessage on the shared
 * messenger. OnCreate attaches exception handlers and, on pre-Lollipop devices, installs the
 * security provider.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Security;
using Android.OS;
using Android.Runtime;
using Android.Views;
using static Applications.Mobile.MAUI.Messaging.Messages;
using Applications.Mobile.MAUI.Session;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui;
using System;
using System.Threading.Tasks;

namespace Applications.Mobile.MAUI.Platforms.Android
{
    /// <summary>
    /// Listing orientation and screen size changes means rotation does not recreate the activity.
    /// </summary>
    [Activity(
    MainLauncher = true,
       Theme = "@style/Maui.SplashTheme",
       Label = "Track",
       Exported = true,
       NoHistory = false,
       LaunchMode = LaunchMode.SingleTask,
       HardwareAccelerated = true,
       ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]

    [IntentFilter(
       actions: new[] { Intent.ActionView },
       Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
       DataScheme = "trackapp")]

    public class MainActivity : MauiAppCompatActivity
    {
		private static readonly string TAG = "X:" + typeof(MainActivity).Name;

		protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // A null intent or an intent without data sends nothing.
            var data = intent?.Data;

            if (data != null)
            {
                var userId = data.Authority;
                var query = data.EncodedQuery;

                if(query == null)
                {
                    // Listeners get an OauthCancelMessage with an empty payload when the link has
                    // no query.
                    WeakReferenceMessenger.Default.Send<OauthCancelMessage>(new OauthCancelMessage(string.Empty));
                }
                else if (userId == null || userId == "0")
                {
                    // An absent authority or the id "0" is also handled as a cancellation.
                    WeakReferenceMessenger.Default.Send<OauthCancelMessage>(new OauthCancelMessage(string.Empty));
                }
                else
                {
                    UserDescriptor userDescriptor = new UserDescriptor();
                    // Init turns the id into a Guid and the query into profile fields before the
                    // descriptor is published.
                    userDescriptor.Init(userId, query);
                    WeakReferenceMessenger.Default.Send<UserDescriptorMessage>(new UserDescriptorMessage(userDescriptor));
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These handlers are attached before base.OnCreate, so they are in place while MAUI
            // starts up.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentOnUnhandledException;

            // Android requires window features to be requested before content is set, and content
            // is set inside base.OnCreate.
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            if (global::Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Lollipop && Application != null)
            {
                var context = Application.ApplicationContext;
                // ProviderInstaller updates the security provider through Google Play services,
                // and this runs only below API 21.
                ProviderInstaller.InstallIfNeeded(context);

                if (context != null)
                    ProviderInstaller.InstallIfNeeded(context);
            }
        }

        private void AndroidEnvironmentOnUnhandledException(object sender, RaiseThrowableEventArgs e)
        {
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
        }

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        // This override does not call the base method, so the back button does nothing here.
        public override void OnBackPressed()
        {
			
		}
    }
}
