/*
 * Checks single rules of the app away from the phone: which navigator the Factory from
 * MauiProgram's services picks, which product code each key maps to, how UserDescriptor.Init reads
 * an id and a query, and how HttpUtility.ParseQueryString splits a query.
 */
using Applications.Mobile.MAUI.Navigator;
using Applications.Mobile.MAUI.Platforms.Android.Impl;
using Applications.Mobile.MAUI.Session;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Networking;
using Xunit;

namespace Applications.Mobile.MAUI.Tests
{
    // The rules the jobs rest on.
    public class RuleTests
    {
        /// <summary>
        /// Local files and ftp links get Dummy whatever the network; an offline web link gets
        /// NoNetworkNavigator, and the api authority gets RegisteredNavigator.
        /// </summary>
        [Theory]
        [InlineData("file:///android_asset/internal.html", true, nameof(Dummy))]
        [InlineData("file:///android_asset/internal.html", false, nameof(Dummy))]
        [InlineData("https://www.example.com/", true, nameof(LegacyNavigator))]
        [InlineData("https://www.example.com/", false, nameof(NoNetworkNavigator))]
        [InlineData("mailto:a@example.com", true, nameof(MailToNavigator))]
        [InlineData("ftp://www.example.com/", true, nameof(Dummy))]
        [InlineData("trackapp://map?lat=1", true, nameof(MapNavigator))]
        [InlineData("trackapp://signup", true, nameof(SignUpNavigator))]
        [InlineData("trackapp://subscribe", true, nameof(SubscribeNavigator))]
        [InlineData("trackapp://iap?id=x", true, nameof(IAPNavigator))]
        [InlineData("trackapp://signout", true, nameof(SignOutNavigator))]
        [InlineData("trackapp://pref?key=k", true, nameof(PreferenceNavigator))]
        [InlineData("trackapp://api?target=x", true, nameof(RegisteredNavigator))]
        public void FactoryChoosesByNetworkSchemeAndAuthority(string url, bool online, string navigator)
        {
            // Each case builds a fresh app and takes its Factory from the service provider.
            var factory = MauiProgram.CreateMauiApp().Services.GetRequiredService<Factory>();
            Connectivity.Current.NetworkAccess = online ? NetworkAccess.Internet : NetworkAccess.None;
            var chosen = factory.Create(url);
            // The network is put back before the assert, so a failing case doesn't leave later
            // tests offline.
            Connectivity.Current.NetworkAccess = NetworkAccess.Internet;
            Assert.Equal(navigator, chosen.GetType().Name);
        }

        [Theory]
        [InlineData("premium.monthly.trial_cc", "501")]
        [InlineData("premium.monthly", "147")]
        [InlineData("premium.annual", "157")]
        [InlineData("plus.monthly", "148")]
        [InlineData("plus.annual", "168")]
        [InlineData("gold", "157")]
        [InlineData(null, "157")]
        public void ProductCodes(string? key, string code)
        {
            // An unknown key and null both give 157; the ! only silences the nullable warning, so
            // null really reaches GetProductCode.
            Assert.Equal(code, new Environement().GetProductCode(key!));
        }

        [Theory]
        [InlineData("3f2b8c1e-5d4a-4e9b-9c1a-2b7e6f0d8a41", "start=start&expired=true&trial=false&display=Ann&email=a%40b.example", "3f2b8c1e-5d4a-4e9b-9c1a-2b7e6f0d8a41|True|False|start|Ann|a@b.example")]
        [InlineData("3f2b8c1e-5d4a-4e9b-9c1a-2b7e6f0d8a41", "display=Tom%20%26%20Jerry", "3f2b8c1e-5d4a-4e9b-9c1a-2b7e6f0d8a41|False|True||Tom & Jerry|")]
        [InlineData("not-a-guid", "expired=soon&trial=maybe", "00000000-0000-0000-0000-000000000000|False|True|||")]
        public void UserDescriptorInit(string id, string query, string expected)
        {
            var user = new UserDescriptor();
            // An id that isn't a Guid gives Guid.Empty, unparseable booleans leave Expired false
            // and Trial true, and missing fields stay empty.
            user.Init(id, query);
            Assert.Equal(expected, $"{user.UserId}|{user.Expired}|{user.Trial}|{user.Start}|{user.DisplayName}|{user.Email}");
        }

        [Theory]
        [InlineData("?a=1&b=2", "a=1;b=2")]
        [InlineData("target=http%3A%2F%2Fx.example%2Fp%3Fq%3D1&d=a+b", "target=http://x.example/p?q=1;d=a b")]
        [InlineData("flag&a=1&empty=", "a=1;empty=")]
        [InlineData("?", "")]
        public void ParseQueryString(string query, string expected)
        {
            // A leading question mark is dropped and values are decoded with plus as a space; a
            // pair with no equals sign is left out, an empty value is kept, and a lone question
            // mark gives no pairs.
            Assert.Equal(expected, string.Join(";", HttpUtility.ParseQueryString(query).Select(pair => pair.Key + "=" + pair.Value)));
        }
    }
}
