// Stand-in for the phone: does what Android and MAUI do to start Track and to hand it the user's actions, and
// no more. Every line that the stand-ins show is printed with "> " before it. Preferences are kept in a file
// between runs, as a phone keeps them. Lines it takes: tap URL, open URL, offline, online, quit.
using Android.Content;
using Android.OS;
using Android.Runtime;
using Applications.Mobile.MAUI.Platforms.Android;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Stubs.Phone
{
    public class Phone
    {
        private readonly MainActivity activity = new MainActivity();

        // Android creates the application, then the activity; MAUI then shows the app's MainPage.
        public Phone()
        {
            new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
            // On a fresh start Android hands OnCreate a null saved state, but here an empty Bundle
            // is passed.
            activity.PerformCreate(new Bundle());
        }

        // The page follows a link.
        public void Tap(string url) => Find(Application.Current!.MainPage)!.Follow(url);

        // A deep link: a new ACTION_VIEW intent to the running activity.
        public void Open(string url) => activity.PerformNewIntent(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));

        private static WebView? Find(object? element) => element switch
        {
            WebView webView => webView,
            ContentPage page => Find(page.Content),
            Grid grid => grid.Children.Select(Find).FirstOrDefault(found => found != null),
            _ => null
        };

        public static void Main()
        {
            Preferences.File = Path.Combine(AppContext.BaseDirectory, "preferences.json");
            var phone = new Phone();
            string? line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                var words = line.Trim().Split(' ', 2, StringSplitOptions.TrimEntries);
                try
                {
                    switch (words[0])
                    {
                        case "tap" when words.Length == 2:
                            phone.Tap(words[1]);
                            break;
                        case "open" when words.Length == 2:
                            phone.Open(words[1]);
                            break;
                        case "offline":
                            Connectivity.Current.NetworkAccess = NetworkAccess.None;
                            break;
                        case "online":
                            Connectivity.Current.NetworkAccess = NetworkAccess.Internet;
                            break;
                        default:
                            Console.WriteLine("lines: tap URL, open URL, offline, online, quit");
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("> the app crashed: " + ex);
                }
            }
        }
    }
}
