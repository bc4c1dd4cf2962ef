// Stand-in for MAUI's hosting and for its Android activity and application: the builder keeps the real
// Microsoft.Extensions.DependencyInjection services; the activity starts the window as MAUI does.
using Android.App;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Hosting
{
    public class MauiAppBuilder
    {
        public IServiceCollection Services { get; } = new ServiceCollection();

        public MauiApp Build()
        {
            return new MauiApp(Services.BuildServiceProvider());
        }
    }

    public class MauiApp
    {
        internal MauiApp(IServiceProvider services)
        {
            Services = services;
        }

        public IServiceProvider Services { get; }

        public static MauiAppBuilder CreateBuilder()
        {
            return new MauiAppBuilder();
        }
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : Microsoft.Maui.Controls.Application
        {
            builder.Services.AddSingleton<Microsoft.Maui.Controls.Application, TApp>();
            return builder;
        }
    }
}

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application
    {
        /// <summary>
        /// Handle and ownership are dropped here, where MAUI passes them on to its Java peer base
        /// class.
        /// </summary>
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
        {
        }

        public static MauiApplication? Current { get; private set; }

        public IServiceProvider? Services { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            Services = CreateMauiApp().Services;
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Microsoft.Maui.ApplicationModel.Platform.Init(this, savedInstanceState);
            MauiApplication.Current!.Services!.GetRequiredService<Microsoft.Maui.Controls.Application>();
        }
    }
}
