/*
 * Drives the app from its start through the Phone class and judges it only by the lines Screen
 * kept, filtered by their "kind: " prefix. Each test builds a phone with Start or SignedIn, then
 * feeds it taps, deep links or network changes. The state the tests share is all static:
 * Preferences, the connectivity setting, the billing implementation's Paid flag, the Screen lines
 * and the default messenger. The constructor resets the first three before every test, and Start
 * clears the last two before each new phone. Service-call tests answer the app from a loopback
 * HttpListener and then poll the screen for the page's callback.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Plugin.InAppBilling;
using Stubs;
using Stubs.Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Applications.Mobile.MAUI.Tests
{
    // Each job of Track from its start, through the app as MauiProgram joins it and as the phone stand-in starts
    // it, looking at what the user would see: pages, scripts, browser tabs, launched URIs, the store's sheet.
    public class JobTests
    {
        private const string AnnId = "3f2b8c1e-5d4a-4e9b-9c1a-2b7e6f0d8a41";
        /// <summary>
        /// The authority carries the user id and the query carries the session fields, with
        /// percent-escapes for a space, an apostrophe, a plus and an at sign that the app must
        /// decode, as the sign-in test checks.
        /// </summary>
        private const string Ann = "trackapp://" + AnnId + "?start=start&expired=false&trial=true&display=Ann%20O%27Brien&email=ann%2Btrack%40example.com";

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. Preferences
        /// therefore survive the several Start calls inside one test but never leak into the next
        /// test.
        /// </summary>
        public JobTests()
        {
            Preferences.Clear();
            Connectivity.Current.NetworkAccess = NetworkAccess.Internet;
            // Paid sits on the shared static Current, so a true left by a purchase test would make
            // later store calls answer Purchased.
            CrossInAppBilling.Current.Paid = false;
        }

        // A new start of the app on the phone: what the last run showed and its messages are gone, preferences stay.
        private static Phone Start()
        {
            Screen.Clear();
            // Reset drops every recipient registered by the previous phone's app, so only the new
            // app's recipients receive messages.
            WeakReferenceMessenger.Default.Reset();
            return new Phone();
        }

        private static Phone SignedIn()
        {
            var phone = Start();
            // Opening the sign-in link stores the user; clearing the screen afterwards leaves the
            // asserts only what the test itself causes.
            phone.Open(Ann);
            Screen.Clear();
            return phone;
        }

        /// <summary>
        /// For the line "store: purchase 147 ..." and kind "store", the prefix "store: " matches
        /// and Substring(5 + 2) leaves "purchase 147 ...". A line of kind "pages" would not match
        /// "page", because the colon must follow directly.
        /// </summary>
        private static string[] Shown(string kind) => Screen.Lines.Where(line => line.StartsWith(kind + ": ")).Select(line => line.Substring(kind.Length + 2)).ToArray();

        /// <summary>
        /// Takes the last page line, unescaped; Last throws if no page was shown, which fails the
        /// test.
        /// </summary>
        private static string Page => Uri.UnescapeDataString(Shown("page").Last());

        private static string WaitFor(string kind, Func<string, bool> match)
        {
            // Polls 200 times, 50 ms apart (about ten seconds), for lines that background work
            // shows after the tap has returned.
            for (var tries = 0; tries < 200; tries++)
            {
                var found = Shown(kind).FirstOrDefault(match);
                if (found != null)
                {
                    return found;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("nothing shown: " + kind);
        }

        [Fact]
        public void StartWithNoUserShowsSignUp()
        {
            Start();
            // Page is unescaped, so the domain parameter reads as plain text here.
            Assert.StartsWith("file:///android_asset/external.html?start=signup&domain=https://www.portal.example", Page);
        }

        [Fact]
        public void StartOfflineShowsNoNetwork()
        {
            Connectivity.Current.NetworkAccess = NetworkAccess.None;
            Start();
            Assert.Equal("file:///android_asset/external.html?start=nonetwork&err=No Network", Page);
        }

        [Theory]
        [InlineData("start=start&expired=false", "internal.html?start=start&session=")]
        [InlineData("start=welcome&expired=false", "internal.html?start=outbox&session=")]
        [InlineData("start=start&expired=true", "external.html?start=expired&domain=")]
        public void StartWithStoredUserOpensHisPage(string query, string page)
        {
            // The first phone stores the user from the link, and the second is a fresh app that
            // must find him in preferences. A welcome start opens the outbox, and an expired user
            // gets the external expired page.
            Start().Open($"trackapp://{AnnId}?{query}&display=Ann");
            Start();
            Assert.StartsWith("file:///android_asset/" + page, Page);
        }

        [Fact]
        public void SignUpOpensTheServiceLoginInTheBrowser()
        {
            Start().Tap("trackapp://signup?provider=Google");
            var url = Assert.Single(Shown("browser"));
            // The redirect is escaped and keeps the literal [userId] placeholder.
            Assert.StartsWith("https://www.service.example/Login/Google?selectAccount=true&redirect=trackapp%3A%2F%2F%5BuserId%5D", url);
            Assert.Contains("&source=AndroidApp&", url);
        }

        [Fact]
        public void SignInReturnRegistersTheUserAndOpensTheInternalPage()
        {
            Start().Open(Ann);
            Assert.StartsWith("file:///android_asset/internal.html?start=start&session={\"UserId\":\"" + AnnId + "\",\"Expired\":false,\"Start\":\"start\",\"Trial\":true,\"DisplayName\":\"Ann O'Brien\",\"Email\":\"ann+track@example.com\"}", Page);
            // A fresh start still shows the email, so the whole session was kept in preferences
            // and not only in memory.
            Start();
            Assert.Contains("\"Email\":\"ann+track@example.com\"", Page);
        }

        [Theory]
        [InlineData("trackapp://0?start=start")]
        [InlineData("trackapp://" + AnnId)]
        public void SignInCancelledShowsOauthCancel(string link)
        {
            // A user id of "0" and a link with no query both count as a cancelled sign-in; HasKey
            // staying false shows that no user was stored.
            Start().Open(link);
            Assert.Equal("file:///android_asset/external.html?start=oauthCancel", Page);
            Assert.False(Session.Session.Instance.HasKey);
        }

        [Theory]
        [InlineData("trackapp://signout")]
        [InlineData("https://www.portal.example/account/signout")]
        public void SignOutForgetsTheUserAndTheTrialPrompt(string link)
        {
            SignedIn().Tap(link);
            // Checks every page line, not only the last, and Shown does not unescape, so the
            // domain appears with lowercase percent-escapes.
            Assert.Contains("file:///android_asset/external.html?start=signup&domain=https%3a%2f%2fwww.portal.example", Shown("page"));
            Assert.False(Preferences.ContainsKey("trialPromptShown"));
            // A fresh start shows sign-up again, so the sign-out reached preferences too.
            Start();
            Assert.StartsWith("file:///android_asset/external.html?start=signup", Page);
        }

        [Theory]
        [InlineData("trackapp://subscribe", "")]
        [InlineData("trackapp://subscribe?anchor=annual", "%23annual")]
        public void SubscribeOpensTheLandingPage(string link, string anchor)
        {
            SignedIn().Tap(link);
            // An anchor of annual arrives as an escaped hash after the Subscribe query; with no
            // anchor, nothing is appended.
            Assert.Equal($"https://www.service.example/Landing/ExtensionSuccess/{AnnId}?t=/Subscribe%3Fm%3DAndroid{anchor}", Assert.Single(Shown("browser")));
        }

        [Theory]
        [InlineData("?id=premium.monthly", "147", false)]
        [InlineData("?id=premium.monthly", "147", true)]
        [InlineData("", "157", false)]
        public void PurchaseAsksTheStoreAndFinalisesOnlyWhenPaid(string query, string code, bool paid)
        {
            var phone = SignedIn();
            CrossInAppBilling.Current.Paid = paid;
            // A missing id gives code 157, the same code that an unknown key maps to in
            // ProductCodes.
            phone.Tap("trackapp://iap" + query);
            var store = Shown("store");
            Assert.Equal($"purchase {code} (InAppPurchaseConsumable, account {AnnId}): " + (paid ? "paid" : "unpaid"), store[0]);
            // An unpaid store returns no purchase, so only the purchase line shows; a paid one
            // adds a single finalised line.
            Assert.Equal(paid ? 2 : 1, store.Length);
            // When paid, the rest of the second line must parse as a Guid, which the store makes
            // with Guid.NewGuid for the transaction id.
            Assert.True(!paid || Guid.TryParse(store[1].Replace("finalised ", string.Empty), out _));
            // A purchase never signs the user out, whether or not it was paid.
            Assert.True(Session.Session.Instance.HasKey);
        }

        [Fact]
        public void TrialIsOfferedOnceAndAgainAfterANewSignIn()
        {
            var phone = Start();
            phone.Open(Ann);
            phone.Tap("file:///android_asset/internal.html?start=outbox");
            Assert.Equal("true", Preferences.Get("trialPromptShown", null));
            phone.Tap("trackapp://signout");
            // Sign-out removes trialPromptShown, so this second sign-in offers the trial again,
            // and two offers in total are expected.
            phone.Open(Ann);
            var offers = Shown("store");
            Assert.Equal(2, offers.Length);
            Assert.All(offers, offer => Assert.StartsWith("purchase 501 ", offer));
        }

        [Fact]
        public void PreferencesAreSetRemovedAndHandedToThePage()
        {
            var phone = SignedIn();
            phone.Tap("trackapp://pref?key=theme&value=dark");
            // The ampersand in the value is escaped so that it doesn't split the query; it must be
            // stored decoded.
            phone.Tap("trackapp://pref?key=note&value=a%26b");
            // A pref link without a key leaves the stored values unchanged, as the next assert
            // shows.
            phone.Tap("trackapp://pref?value=orphan");
            Assert.Equal(("dark", "a&b"), (Preferences.Get("theme", null), Preferences.Get("note", null)));
            phone.Tap("trackapp://pref?key=theme&remove=true");
            Assert.False(Preferences.ContainsKey("theme"));
            phone.Tap("file:///android_asset/internal.html");
            // The script is the last one shown after loading the internal page, and it has no
            // entry for theme, which was removed just before.
            Assert.Equal("window.preferences = window.preferences || {};window.preferences['trialPromptShown'] = 'true';", Shown("script").Last());
        }

        [Theory]
        [InlineData("lat=48.8584&long=2.2945", "48.8584,2.2945", false)]
        [InlineData("lat=51.5", "51.5,0", false)]
        [InlineData("lat=-33.8568&long=151.2153", "-33.8568,151.2153", true)]
        public void MapOpensGoogleMapsAtThePoint(string query, string center, bool commaDecimals)
        {
            // The culture is saved and restored in finally, so a failing tap can't leave comma
            // decimals for the tests that follow.
            var culture = CultureInfo.CurrentCulture;
            if (commaDecimals)
            {
                // A phone set to a language that writes 1.234,5
                var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
                (comma.NumberFormat.NumberDecimalSeparator, comma.NumberFormat.NumberGroupSeparator) = (",", ".");
                CultureInfo.CurrentCulture = comma;
            }
            try
            {
                Start().Tap("trackapp://map?" + query);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // The expected center uses dots under both cultures, so the app must format the
            // numbers invariantly; a missing long gives 0.
            Assert.Equal("https://www.google.com/maps/@?api=1&map_action=map&center=" + center, Assert.Single(Shown("browser")));
        }

        [Fact]
        public void MailToIsLaunchedNotLoaded()
        {
            Start().Tap("mailto:support@example.com?subject=Hello");
            Assert.Equal("mailto:support@example.com?subject=Hello", Assert.Single(Shown("launch")));
            // The only page line is the one from the start, so the mailto link was launched and
            // not loaded in the web view.
            Assert.Single(Shown("page"));
        }

        private static HttpListener Listen(out string url)
        {
            // Binding to port 0 makes the system pick a free port, which is read and released
            // before HttpListener takes it as a prefix ending in a slash.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/";
            socket.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            return listener;
        }

        private static async Task<(HttpListenerRequest Request, string Body)> Answer(HttpListener listener, string answer)
        {
            // Awaits exactly one request, reads its whole body, then writes the answer as UTF-8;
            // closing the response sends it.
            var context = await listener.GetContextAsync();
            var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
            await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(answer));
            context.Response.Close();
            return (context.Request, body);
        }

        /// <summary>
        /// The callback script carries the callback name and the response body in Base64 of their
        /// UTF-8 bytes, so the test searches for those encodings.
        /// </summary>
        private static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        [Theory]
        [InlineData("", "GET", "")]
        [InlineData("&type=post&data=name%3DAnn%26n%3D2", "POST", "name=Ann&n=2")]
        public async Task ServiceCallSendsTheUserAndCallsThePageBack(string args, string method, string body)
        {
            var phone = SignedIn();
            using var listener = Listen(out var url);
            // The answer task starts before the tap, so the listener is already waiting when the
            // app's request arrives.
            var answer = Answer(listener, "{\"items\":[1,2]}");
            phone.Tap($"trackapp://api?target={Uri.EscapeDataString(url + "items?page=2")}&callback=app.items.show" + args);
            var request = await answer.WaitAsync(TimeSpan.FromSeconds(10));
            // In the POST case, the data parameter is decoded and sent as the body; in the GET
            // case, the body is empty.
            Assert.Equal((method, "/items?page=2", body), (request.Request.HttpMethod, request.Request.Url!.PathAndQuery, request.Body));
            // Each call carries the user id as GuidAuth, plus the device and version headers.
            Assert.Equal((AnnId, "Android", "1.0"), (request.Request.Headers["GuidAuth"], request.Request.Headers["Device"], request.Request.Headers["Version"]));
            WaitFor("script", script => script.Contains(Base64("app.items.show")) && script.Contains(Base64("{\"items\":[1,2]}")));
        }

        [Fact]
        public async Task ServiceCallAnsweredExpiredStartsTheSessionAgainWithoutCallback()
        {
            var phone = SignedIn();
            using var listener = Listen(out var url);
            var answer = Answer(listener, "{\"expired\":true}");
            phone.Tap($"trackapp://api?target={Uri.EscapeDataString(url)}&callback=done");
            await answer.WaitAsync(TimeSpan.FromSeconds(10));
            // Gives the app's background work time to act on the answer before the asserts check
            // that nothing was shown.
            Thread.Sleep(500);
            Assert.Empty(Shown("script"));
            Assert.Empty(Shown("page"));
            Assert.True(Session.Session.Instance.HasKey);
        }

        [Fact]
        public void ServiceCallThatFailsShowsTheErrorPage()
        {
            string url;
            // Disposing the listener at once leaves a url on a port where nothing answers, so the
            // app's call fails.
            using (Listen(out url))
            {
            }
            SignedIn().Tap($"trackapp://api?target={Uri.EscapeDataString(url)}&callback=done");
            // SignedIn cleared the screen, so the first page line shown is the error page.
            Assert.StartsWith("file:///android_asset/external.html?start=nonetwork&err=", Uri.UnescapeDataString(WaitFor("page", page => true)));
        }

        [Fact]
        public void AnyLinkOfflineShowsNoNetwork()
        {
            var phone = SignedIn();
            Connectivity.Current.NetworkAccess = NetworkAccess.None;
            phone.Tap("trackapp://subscribe");
            // The err parameter is empty here, and no browser tab opens while offline.
            Assert.Equal("file:///android_asset/external.html?start=nonetwork&err=", Page);
            Assert.Empty(Shown("browser"));
        }

        [Theory]
        [InlineData("https://www.example.com/help")]
        [InlineData("file:///android_asset/external.html?start=signup")]
        public void WebAndLocalLinksLoadAsTheyAre(string link)
        {
            Start().Tap(link);
            // Neither link has escapes, so unescaping leaves it equal to what was tapped.
            Assert.Equal(link, Page);
        }
    }
}
