// Stand-in for the phone platform, which doesn't run on these machines: it does what a
// platform's start-up does, and no more, then prints the page that is shown.
using System;
using WelmeRia;
using WelmeRia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public static class Program
    {
        public static void Main()
        {
            ClientApi.Url = Environment.GetEnvironmentVariable("CLIENTAPI_URL") ?? ClientApi.Url;
            var page = Show(Start());
            Console.WriteLine($"Shown: {page.GetType().Name} ({page.Title})");
        }

        // The platform's services, then the app.
        public static App Start()
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            return new App();
        }

        // Creates and shows the shell's current page, as a renderer would.
        public static Page Show(App app)
        {
            var shell = (Shell)app.MainPage;
            var page = ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
            ((IPageController)page).SendAppearing();
            return page;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
