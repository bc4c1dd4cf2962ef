/*
 * Hosts the app's single WebView and steers what it loads: every page is wrapped in an embedded
 * loading.html template whose [target] and [nav] placeholders are filled in before display.
 * Messenger handlers registered at construction connect sign-in, OAuth cancel, callbacks, mail and
 * error messages to the WebView and the in-app browser. Navigation events pass each URL to a
 * navigator from the factory, which may cancel it. After each successful load, stored preferences
 * are pushed into JavaScript, and on the first internal page the trial subscription purchase sheet
 * may be opened.
 */
using System.Net;
using System.Reflection;

using static Applications.Mobile.MAUI.Messaging.Messages;
using Applications.Mobile.MAUI.Navigator;

using CommunityToolkit.Mvvm.Messaging;

using Newtonsoft.Json;

namespace Applications.Mobile.MAUI
{
    public partial class MainPage : ContentPage
    {
        private readonly Factory _factory;
        private readonly CheckNetwork _checkNetwork;
        private readonly InternalBrowser.IBrowser _internalBrowser;
        private readonly IEnvironement _environement;
        private readonly BaseUrl.IBaseUrl _baseUrl;
        private readonly Mailto.IMailTo _mailTo;
        private readonly IAP.Billing _billing;
        /// <summary>
        /// Guards the trial purchase sheet for this page's lifetime; it is reset only on sign-out,
        /// and the persistent "trialPromptShown" preference must also be empty before the sheet can
        /// open.
        /// </summary>
        private bool _hasTriggeredSubscriptionPopup = false;

        /// <summary>
        /// Holds the loading.html template; it stays empty until InitLoadingWrapper runs, so
        /// GetSource relies on that call having happened first.
        /// </summary>
        private string loading = string.Empty;

        public MainPage(CheckNetwork checkNetwork, Factory factory, InternalBrowser.IBrowser internalBrowser, IEnvironement environement, BaseUrl.IBaseUrl baseUrl, Mailto.IMailTo mailTo, IAP.Billing billing)
        {
            InitializeComponent();
            _checkNetwork = checkNetwork;
            _factory = factory;
            _internalBrowser = internalBrowser;
            _environement = environement;
            _baseUrl = baseUrl;
            _mailTo = mailTo;
            _billing = billing;
            NavigationPage.SetHasNavigationBar(this, false);
            // Handlers are registered and the template is loaded before Reload, because Reload
            // builds its source from the template.
            SubscribeForEvents();
            InitLoadingWrapper();
            Reload(false);
        }

        private void SubscribeForEvents()
        {
            WeakReferenceMessenger.Default.Register<UserDescriptorMessage>(this, (recipient, message) =>
            {
                // Reset trial popup flag when user logs out, so it can trigger again for next login
                if (message.Value == null)
                {
                    System.Console.WriteLine("[DEBUG] MainPage: User signed out, resetting trial popup flag");
                    _hasTriggeredSubscriptionPopup = false;
                }
                else
                {
                    System.Console.WriteLine("[DEBUG] MainPage: User signed in, keeping trial popup flag state");
                    // When user signs in, keep the flag as is.
                }
                
                // The session is updated before Reload, so the reload sees the new key, or its
                // absence after sign-out.
                Session.Session.Instance.Register(message.Value);
                _internalBrowser.Close();
                // final is true here, so the [nav] flag is "1" even when a session key exists.
                Reload(true);
            });
            WeakReferenceMessenger.Default.Register<OauthCancelMessage>(this, (recipient, message) =>
            {
                _internalBrowser.Close();

                var target = "external.html?start=oauthCancel";
                webView.Source = GetSource(target);
            });
            WeakReferenceMessenger.Default.Register<ExternalBrowserOpenMessage>(this, (recipient, message) => _internalBrowser.Open(message.Value));
            WeakReferenceMessenger.Default.Register<CallbackMessage>(this, async (recipient, message) =>
            {
                    // Both the argument and the function name are sent as base64 of UTF-8 bytes,
                    // and the script undoes this with atob plus decodeURIComponent(escape(...)),
                    // so quotes or non-ASCII text cannot break the script literal.
                    message.Value.Value = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message.Value.Value));
                    var functionName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes((message.Value.Function ?? string.Empty).Trim()));
                    // The injected function splits the name on dots, walks from window down that
                    // path while tracking the parent object, returns quietly if a link is null,
                    // and calls the result with the parent as this and the parsed JSON as its only
                    // argument.
                    await webView.EvaluateJavaScriptAsync(
                        "(function(n,a){var p=n.split('.'),o=window,t=window;for(var i=0;i<p.length;i++){if(o==null){return;}t=o;o=o[p[i]];}if(typeof o==='function'){o.call(t,a);}})" +
                        "(decodeURIComponent( escape( window.atob( '" + functionName + "' ) ) ), JSON.parse(decodeURIComponent( escape( window.atob( '" + message.Value.Value + "' ) ) )));");
            });
            WeakReferenceMessenger.Default.Register<MailToMessage>(this, (recipient, message) =>
            {
                // The message value is JSON holding a URL-encoded mailto address; it is decoded
                // and parsed as a Uri so its query string can be read.
                Uri uri = new Uri(WebUtility.UrlDecode(JsonConvert.DeserializeObject<NavigatorInstructions>(message.Value.Value).Value));
                var args = HttpUtility.ParseQueryString(uri.Query);
                // Only the "to" query parameter is used, as a single recipient; the other
                // arguments to Create are null.
                List<string> to = new List<string>() { args["to"] };
                _mailTo.Create(to, null, null, null, null);
            });
            WeakReferenceMessenger.Default.Register<ErrorMessage>(this, (recipient, message) => Error(message.Value));
        }

        private void Error(string err)
        {
            // The in-app browser is closed first so the error page in the WebView is visible.
            _internalBrowser.Close();

            // The error text goes into the query string as given and is shown through
            // external.html with start=nonetwork.
            var target = "external.html?start=nonetwork&err="+err;
            webView.Source = GetSource(target);
        }

        private void InitLoadingWrapper()
        {
            System.IO.Stream? stream = typeof(MainPage).GetTypeInfo().Assembly
                                                    .GetManifestResourceStream("Applications.Mobile.MAUI.Local.loading.html");
            // Without the resource the template stays empty, so the error page built next gets an
            // empty HTML body.
            if (stream == null)
            {
                Error("No loading.html");
                return;
            }
            using (var reader = new System.IO.StreamReader(stream))
            {
                loading = reader.ReadToEnd();
            }
        }

        private WebViewSource GetSource(string target)
        {
            return GetSource(target, true);
        }

        /// <summary>
        /// redirect becomes the [nav] placeholder as "1" or "0", and _baseUrl supplies the base URL
        /// against which the template's relative links resolve.
        /// </summary>
        private WebViewSource GetSource(string target, bool redirect)
        {
            return new HtmlWebViewSource
            {
                BaseUrl = _baseUrl.Get(),
                Html = loading.Replace("[target]", target).Replace("[nav]", redirect ? "1" : "0")
            };
        }

        private void Reload(bool final)
        {
            // When the network check fails, nothing else is loaded and the no-network page is
            // shown instead.
            if(!_checkNetwork.Continue())
            {
                Error("No Network");
                return;
            }
            var start = _environement.GetStart();
            // The domain parameter joins with "&" if the start URL already has a query, otherwise
            // with "?".
            start += (start.Contains('?') ? "&" : "?") + "domain=" + System.Web.HttpUtility.UrlEncode("https://www.portal.example");

            if (Session.Session.Instance.HasKey)
            {
                start += $"&session=" + Session.Session.Instance.Key.ToSafeUrl();
            }
            // The non-short-circuit OR gives [nav]: no session key gives "1", a key with final
            // false gives "0", and a key with final true gives "1".
            webView.Source = GetSource(start, (!Session.Session.Instance.HasKey | final));
        }

        private async Task InitializePreferencesInJS()
        {
            try
            {
                // Log current state
                System.Console.WriteLine("[DEBUG] MainPage: InitializePreferencesInJS called");
                
                // Initialize JavaScript preferences object with C# values
                var trialPromptShown = Microsoft.Maui.Storage.Preferences.ContainsKey("trialPromptShown") 
                    ? Microsoft.Maui.Storage.Preferences.Get("trialPromptShown", string.Empty) 
                    : null;
                
                System.Console.WriteLine($"[DEBUG] MainPage: trialPromptShown preference value = '{trialPromptShown}'");
                
                // The object is created only if missing, so values set earlier by the page are
                // kept.
                var js = "window.preferences = window.preferences || {};";
                
                // Only a stored, non-empty value is injected; an absent key and an empty string
                // are treated alike.
                if (!string.IsNullOrEmpty(trialPromptShown))
                {
                    js += $"window.preferences['trialPromptShown'] = '{trialPromptShown}';";
                    System.Console.WriteLine($"[DEBUG] MainPage: Will inject trialPromptShown = '{trialPromptShown}' into JavaScript");
                }
                else
                {
                    System.Console.WriteLine("[DEBUG] MainPage: trialPromptShown is empty, not injecting into JavaScript");
                }
                
                System.Console.WriteLine($"[DEBUG] MainPage: Executing JavaScript: {js}");
                await webView.EvaluateJavaScriptAsync(js);
                System.Console.WriteLine("[DEBUG] MainPage: JavaScript preferences injection completed");
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed so the navigation handler still goes on to the
                // trial check.
                System.Console.WriteLine($"[ERROR] MainPage: Exception in InitializePreferencesInJS - {ex.Message}");
                System.Console.WriteLine($"[ERROR] MainPage: Stack trace - {ex.StackTrace}");
            }
        }

        private void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // The factory picks a navigator for the URL; it handles the URL, and its Override flag
            // decides whether the WebView's own navigation is cancelled.
            INavigator navigator = _factory.Create(e.Url);

            navigator.Navigate(e.Url);
            e.Cancel = navigator.Override;
        }

        /// <summary>
        /// As an async void event handler, any exception that escapes it is not returned to a
        /// caller, so the purchase call below is wrapped in try/catch.
        /// </summary>
        private async void webViewNavigated(object sender, WebNavigatedEventArgs e)
        {

            // Initialize JavaScript preferences object first
            if (e.Result == WebNavigationResult.Success && !string.IsNullOrEmpty(e.Url))
            {
                await InitializePreferencesInJS();
            }

            System.Console.WriteLine($"[TRACK_DEBUG] webViewNavigated called: URL={e.Url}, Result={e.Result}");
            System.Console.WriteLine($"[TRACK_DEBUG] _hasTriggeredSubscriptionPopup={_hasTriggeredSubscriptionPopup}");

            // Check and trigger trial popup from C# side
            var trialPromptShown = Microsoft.Maui.Storage.Preferences.Get("trialPromptShown", string.Empty);
            System.Console.WriteLine($"[DEBUG] MainPage: Checking trial popup - trialPromptShown preference = '{trialPromptShown}'");
            System.Console.WriteLine($"[DEBUG] MainPage: Current URL = '{e.Url}'");
            
            // Only trigger popup on internal pages, not on landing/external pages
                        var isInternalPage = !string.IsNullOrEmpty(e.Url) && e.Url.Contains("internal.html");
            
            // All four conditions are needed: a successful load, no trigger since the last
            // sign-out, no stored preference, and an internal page.
            if (e.Result == WebNavigationResult.Success && 
                !_hasTriggeredSubscriptionPopup && 
                string.IsNullOrEmpty(trialPromptShown) &&
                isInternalPage)
            {
                System.Console.WriteLine("[DEBUG] MainPage: Conditions met for subscription popup trigger from C# side (internal page)");
                // Both guards are set before the purchase call, so a failing or cancelled purchase
                // is not retried on later navigations.
                _hasTriggeredSubscriptionPopup = true;
                
                // Mark as shown immediately to prevent duplicate attempts
                Microsoft.Maui.Storage.Preferences.Set("trialPromptShown", "true");
                System.Console.WriteLine("[DEBUG] MainPage: Set trialPromptShown preference to 'true'");
                
                try
                {
                    // Use the trial product code directly from environment
                    var productCode = _environement.GetProductCode("premium.monthly.trial_cc");
                    System.Console.WriteLine($"[DEBUG] MainPage: Triggering subscription popup with product code: {productCode}");
                    
                    // Call PurchaseItem directly from C# - this will show the IAP sheet
                    await _billing.PurchaseItem(productCode, null);
                    
                    System.Console.WriteLine("[DEBUG] MainPage: Subscription popup triggered successfully");
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine($"[ERROR] MainPage: Failed to trigger subscription popup: {ex.Message}");
                    System.Console.WriteLine($"[ERROR] MainPage: Exception details: {ex}");
                }
            }
            else
            {
                // The reasons are logged one by one so it is clear which condition blocked the
                // popup.
                System.Console.WriteLine($"[DEBUG] MainPage: Subscription popup not triggered. Reasons:");
                System.Console.WriteLine($"[DEBUG] MainPage:   - Success: {e.Result == WebNavigationResult.Success}");
                System.Console.WriteLine($"[DEBUG] MainPage:   - Not already triggered (local): {!_hasTriggeredSubscriptionPopup}");
                System.Console.WriteLine($"[DEBUG] MainPage:   - Not already triggered (persistent): {string.IsNullOrEmpty(trialPromptShown)}");
                System.Console.WriteLine($"[DEBUG] MainPage:   - Is internal page: {isInternalPage}");
            }
        }

    }
}
