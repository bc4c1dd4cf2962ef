/*
 * Registers the Android application class, whose CreateMauiApp hands building the MAUI app to
 * MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;
using System;

namespace Applications.Mobile.MAUI.Platforms.Android
{
    [Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
