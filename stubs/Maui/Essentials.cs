// Stand-in for MAUI Essentials on the phone (Microsoft.Maui.Essentials throws on plain .NET): preferences kept
// in memory, or in a file when the host names one; the network's state; the device and the app; the launcher.
using System.Text.Json;
using Stubs;

namespace Microsoft.Maui.Storage
{
    public static class Preferences
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string? file;

        // The file the phone keeps them in between runs; null keeps them in memory only.
        public static string? File
        {
            get => file;
            set
            {
                file = value;
                values.Clear();
                if (value != null && System.IO.File.Exists(value))
                {
                    foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(value))!)
                    {
                        values[pair.Key] = pair.Value;
                    }
                }
            }
        }

        public static bool ContainsKey(string key) => values.ContainsKey(key);

        public static string? Get(string key, string? defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void Remove(string key)
        {
            values.Remove(key);
            Save();
        }

        public static void Clear()
        {
            values.Clear();
            Save();
        }

        private static void Save()
        {
            if (file != null)
            {
                System.IO.File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }
    }
}

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class Connectivity
    {
        public static Connectivity Current { get; } = new Connectivity();

        // Internet unless the host or a test turns it off.
        public NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }
}

namespace Microsoft.Maui.Devices
{
    public sealed class DevicePlatform
    {
        private readonly string name;

        private DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class AppInfo
    {
        /// <summary>
        /// Read from the assembly of the current Controls Application, where MAUI reads the
        /// installed package's name and version.
        /// </summary>
        private static System.Reflection.AssemblyName App => Microsoft.Maui.Controls.Application.Current!.GetType().Assembly.GetName();

        public static string PackageName => App.Name!;

        public static string VersionString => App.Version!.ToString(2);

        public static string BuildString => App.Version!.Build.ToString();
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => AppInfo.VersionString;
    }

    public static class Launcher
    {
        public static Task<bool> OpenAsync(Uri uri)
        {
            // Only prints the address and reports success; MAUI hands the URI to the system to
            // open.
            Screen.Show("launch: " + uri.AbsoluteUri);
            return Task.FromResult(true);
        }
    }

    public static class Platform
    {
        public static global::Android.App.Activity? CurrentActivity { get; private set; }

        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle? bundle)
        {
            // The bundle is ignored here.
            CurrentActivity = activity;
        }
    }
}
