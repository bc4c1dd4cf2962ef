/*
 * Builds the MAUI app host and registers every service as a singleton, so each navigator, page and
 * platform helper is one shared instance for the app's lifetime. Factory receives all the
 * navigator classes through its constructor, which is why each of them is registered here as its
 * concrete type. The platform interfaces are bound to Android instances created up front.
 */
using Applications.Mobile.MAUI.Navigator;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;

namespace Applications.Mobile.MAUI
{
    public static class MauiProgram
	{
		public static MauiApp CreateMauiApp()
		{
			var builder = MauiApp.CreateBuilder();

			builder.UseMauiApp<App>();

			// Register implementations
			builder.Services.AddSingleton<CheckNetwork>();
			builder.Services.AddSingleton<IAP.Billing>();

			//NAV
			builder.Services.AddSingleton<Dummy>();
			builder.Services.AddSingleton<NoNetworkNavigator>();
			builder.Services.AddSingleton<LegacyNavigator>();
			builder.Services.AddSingleton<MailToNavigator>();
			builder.Services.AddSingleton<MapNavigator>();
			builder.Services.AddSingleton<SignUpNavigator>();
			builder.Services.AddSingleton<SubscribeNavigator>();
			builder.Services.AddSingleton<IAPNavigator>();
			builder.Services.AddSingleton<SignOutNavigator>();
			builder.Services.AddSingleton<RegisteredNavigator>();
			builder.Services.AddSingleton<PreferenceNavigator>();
			// Factory's constructor needs every navigator registered above; if one is missing,
			// resolving Factory fails.
			builder.Services.AddSingleton<Factory>();

			//PAGES
			builder.Services.AddSingleton<MainPage>();

			//IMPL
			builder.Services.AddSingleton<BaseUrl.IBaseUrl>(new Platforms.Android.Impl.BaseUrl());
			// These bindings pass ready-made instances, so the container hands back those same
			// objects rather than constructing them.
			builder.Services.AddSingleton<InternalBrowser.IBrowser>(new Platforms.Android.Impl.Browser());
			builder.Services.AddSingleton<IEnvironement>(new Platforms.Android.Impl.Environement());
			builder.Services.AddSingleton<Mailto.IMailTo>(new Platforms.Android.Impl.MailTo());
			builder.Services.AddSingleton<IAP.IIPN>(new Platforms.Android.Impl.IPN());

			return builder.Build();

		}
	}

	public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
	{
	}
}
