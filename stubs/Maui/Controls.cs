// Stand-in for Microsoft.Maui.Controls (the MAUI workload can't be installed here): the members the app calls.
// The WebView stands in for the renderer too: it prints each page it shows and each script it runs, and
// follows an HTML page's location.replace("…") as a browser would.
using System.Text.RegularExpressions;
using Stubs;

namespace Microsoft.Maui.Controls
{
    public class BindableObject
    {
    }

    public class View : BindableObject
    {
    }

    public class Page : BindableObject
    {
    }

    public class ContentPage : Page
    {
        public View? Content { get; set; }
    }

    public class Grid : View
    {
        public IList<View> Children { get; } = new List<View>();
    }

    public static class NavigationPage
    {
        /// <summary>
        /// Does nothing here; in MAUI it sets the attached property that shows or hides the page's
        /// navigation bar.
        /// </summary>
        public static void SetHasNavigationBar(BindableObject page, bool value)
        {
        }
    }

    public class Application : BindableObject
    {
        public Application()
        {
            Current = this;
        }

        public static Application? Current { get; private set; }

        public Page? MainPage { get; set; }
    }

    public abstract class WebViewSource
    {
    }

    public class HtmlWebViewSource : WebViewSource
    {
        public string? BaseUrl { get; set; }

        public string? Html { get; set; }
    }

    public enum WebNavigationResult
    {
        Success,
        Cancel,
        Timeout,
        Failure
    }

    public class WebNavigatingEventArgs : EventArgs
    {
        public WebNavigatingEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public bool Cancel { get; set; }
    }

    public class WebNavigatedEventArgs : EventArgs
    {
        public WebNavigatedEventArgs(string url, WebNavigationResult result)
        {
            Url = url;
            Result = result;
        }

        public string Url { get; }

        public WebNavigationResult Result { get; }
    }

    public class WebView : View
    {
        private WebViewSource? source;

        public event EventHandler<WebNavigatingEventArgs>? Navigating;

        public event EventHandler<WebNavigatedEventArgs>? Navigated;

        public WebViewSource? Source
        {
            get => source;
            set
            {
                source = value;
                if (value is HtmlWebViewSource html)
                {
                    var next = Regex.Match(html.Html ?? string.Empty, "location\\.replace\\(\"([^\"]*)\"\\)");
                    if (next.Success)
                    {
                        // Follows the first location.replace target, resolved against BaseUrl,
                        // instead of showing the page.
                        Follow(new Uri(new Uri(html.BaseUrl!), next.Groups[1].Value).AbsoluteUri);
                    }
                    else
                    {
                        Screen.Show("page: (html)");
                    }
                }
            }
        }

        // What the platform does when the page goes to a URL: Navigating, then Navigated unless cancelled.
        public void Follow(string url)
        {
            var args = new WebNavigatingEventArgs(url);
            SendNavigating(args);
            if (!args.Cancel)
            {
                SendNavigated(new WebNavigatedEventArgs(url, WebNavigationResult.Success));
            }
        }

        public void SendNavigating(WebNavigatingEventArgs args)
        {
            Navigating?.Invoke(this, args);
        }

        public void SendNavigated(WebNavigatedEventArgs args)
        {
            if (args.Result == WebNavigationResult.Success)
            {
                Screen.Show("page: " + args.Url);
            }
            Navigated?.Invoke(this, args);
        }

        public Task<string?> EvaluateJavaScriptAsync(string script)
        {
            Screen.Show("script: " + script);
            // Always yields null here; MAUI gives back the script's result as a string.
            return Task.FromResult<string?>(null);
        }
    }
}
