using Applications.Mobile.MAUI;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Applications.Mobile.MAUI.Tests
{
    public class StartTests
    {
        // The app as the host starts it, from a clean state: its first page.
        private static string Start(NetworkAccess network)
        {
            Preferences.Clear();
            Screen.Clear();
            WeakReferenceMessenger.Default.Reset();
            Connectivity.Current.NetworkAccess = network;
            MauiProgram.CreateMauiApp().Services.GetRequiredService<Application>();
            return Uri.UnescapeDataString(Screen.Lines.First(line => line.StartsWith("page: ")));
        }

        [Fact]
        public void NoStoredUserShowsSignUp()
        {
            Assert.StartsWith("page: file:///android_asset/external.html?start=signup&domain=https://www.portal.example", Start(NetworkAccess.Internet));
        }

        [Fact]
        public void OfflineShowsNoNetwork()
        {
            Assert.Equal("page: file:///android_asset/external.html?start=nonetwork&err=No Network", Start(NetworkAccess.None));
        }
    }
}
