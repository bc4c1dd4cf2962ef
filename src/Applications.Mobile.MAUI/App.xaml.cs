/*
 * Builds the app: loads its XAML, starts the shared session singleton, then resolves the main page
 * from dependency injection.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Applications.Mobile.MAUI
{
    public partial class App : Application
    {
        public App(IServiceProvider serviceProvider)
        {
            InitializeComponent();
            Session.Session.Instance.Start();
            MainPage = serviceProvider.GetRequiredService<MainPage>();
        }
    }
}
