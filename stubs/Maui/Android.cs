// Stand-in for the parts of Android (Mono.Android), AndroidX custom tabs and Google Play services that the app
// calls. A started activity and a custom tab (the browser) print one line each on the screen.
using Stubs;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer,
        TransferLocalRef,
        TransferGlobalRef
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
    }

    public static class AndroidEnvironment
    {
        /// <summary>
        /// Never raised by this stub, whereas Android raises it for managed exceptions left
        /// unhandled.
        /// </summary>
        public static event EventHandler<RaiseThrowableEventArgs>? UnhandledExceptionRaiser;
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        UpsideDownCake = 34
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at level 34 here on any machine; on a phone it is the device's own API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}

namespace Android.Views
{
    public enum WindowFeatures
    {
        NoTitle = 1
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        // What lies between "//" and the path, query or fragment; null without "//".
        public string? Authority
        {
            get
            {
                var start = text.IndexOf("//", StringComparison.Ordinal);
                if (start < 0)
                {
                    return null;
                }
                var end = text.IndexOfAny(new[] { '/', '?', '#' }, start + 2);
                return System.Uri.UnescapeDataString(end < 0 ? text.Substring(start + 2) : text.Substring(start + 2, end - start - 2));
            }
        }

        // As getEncodedQuery() gives it: not decoded; null when there is no query.
        public string? EncodedQuery
        {
            get
            {
                var start = text.IndexOf('?');
                if (start < 0)
                {
                    return null;
                }
                var end = text.IndexOf('#', start);
                return end < 0 ? text.Substring(start + 1) : text.Substring(start + 1, end - start - 1);
            }
        }

        public override string ToString() => text;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class Context
    {
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraHtmlText = "android.intent.extra.HTML_TEXT";

        private readonly Dictionary<string, string?> extras = new Dictionary<string, string?>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri data) : this(action)
        {
            Data = data;
        }

        public string Action { get; }

        public Android.Net.Uri? Data { get; }

        public string? Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string? value)
        {
            extras[name] = value;
            return this;
        }

        /// <summary>
        /// Joins the array into one comma-separated string, where Android keeps the extra as a
        /// string array.
        /// </summary>
        public Intent PutExtra(string name, string[] value) => PutExtra(name, string.Join(",", value));

        public override string ToString() => $"{Action} {Data} type={Type} flags={Flags}" + string.Concat(extras.Select(e => $" {e.Key}={e.Value}"));
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string? Theme { get; set; }
        public string? Label { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public bool HardwareAccelerated { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[]? Categories { get; set; }
        public string? DataScheme { get; set; }
    }

    public class Application : Android.Content.Context
    {
        internal static Application? Created { get; private set; }

        protected Application()
        {
            Created = this;
        }

        public Android.Content.Context ApplicationContext => this;

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Android.Content.Context
    {
        public Application? Application => Application.Created;

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Android.Content.Intent intent)
        {
        }

        public virtual void OnBackPressed()
        {
        }

        /// <summary>
        /// Always true and changes nothing here; Android applies the feature to the window.
        /// </summary>
        public bool RequestWindowFeature(Android.Views.WindowFeatures featureId) => true;

        public void StartActivity(Android.Content.Intent intent)
        {
            // Only prints the intent; Android would start the activity that matches it.
            Screen.Show("activity: " + intent);
        }

        // What Android does to a started activity, and to it again when a new intent comes.
        public void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void PerformNewIntent(Android.Content.Intent intent) => OnNewIntent(intent);
    }
}

namespace Android.Gms.Security
{
    public static class ProviderInstaller
    {
        // The phone's security provider is up to date here: nothing to install.
        public static void InstallIfNeeded(Android.Content.Context context)
        {
        }
    }
}

namespace AndroidX.Browser.CustomTabs
{
    public class CustomTabsIntent
    {
        public class Builder
        {
            /// <summary>
            /// The title setting is dropped here.
            /// </summary>
            public Builder SetShowTitle(bool showTitle) => this;

            public CustomTabsIntent Build() => new CustomTabsIntent();
        }
    }

    public class CustomTabsActivityManager
    {
        public CustomTabsActivityManager(Android.App.Activity activity)
        {
        }

        public void LaunchUrl(string url, CustomTabsIntent customTabsIntent)
        {
            // Prints the URL instead of opening a custom tab, and the intent's settings are
            // ignored.
            Screen.Show("browser: " + url);
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant
    {
    }
}
