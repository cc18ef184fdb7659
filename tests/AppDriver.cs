/*
 * Test base where one loopback ClientApi server serves the whole run and the app's client is
 * pointed at it, while each test gets a fresh app on PhoneHost. Helpers tap buttons and raise
 * Appearing, so tests go through the pages' own handlers. Tests run one at a time because they
 * share the server, its saved rows and ClientApi.Url.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using WelmeRia;
using WelmeRia.Services;
using WelmeRia.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelmeRia.Tests
{
    // Drives the app on the PhoneHost stand-in, against the ClientApi stand-in on loopback, as a
    // user would.
    public abstract class AppDriver
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, so runs don't clash over a fixed one.
        /// </summary>
        static readonly WebApplication server =
            ClientApiServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });

        static AppDriver()
        {
            server.Start();
            // Reads the port actually bound; the slash is needed because ClientApi joins paths
            // onto Url without one.
            ClientApi.Url = server.Urls.First() + "/";
        }

        protected readonly App app = PhoneHost.Program.Start();

        protected Shell Shell => (Shell)app.MainPage;

        protected Page Shown() => PhoneHost.Program.Show(app);

        protected static void Tap(Button button) => ((IButtonController)button).SendClicked();

        protected static T Find<T>(Page page, string name) where T : Element => page.FindByName<T>(name);

        protected static void Appear(Page page) => ((IPageController)page).SendAppearing();

        // The top modal page, unwrapped from its NavigationPage, given Appearing as a platform would.
        protected static T Modal<T>(Page page) where T : Page
        {
            var top = (T)((NavigationPage)page.Navigation.ModalStack.Last()).RootPage;
            Appear(top);
            return top;
        }

        // A rendered row of a CollectionView: its buttons, in the template's order.
        protected static Button[] Row(CollectionView list, object item)
        {
            // A fresh copy of the template on each call, so two calls for one item give different
            // buttons; it is bound to the item and hung under the list.
            var row = (View)((DataTemplate)list.ItemTemplate).CreateContent();
            row.BindingContext = item;
            row.Parent = list;
            return Buttons(row).ToArray();
        }

        static IEnumerable<Button> Buttons(Element element) =>
            element is Button button ? new[] { button } : element.LogicalChildren.SelectMany(Buttons);

        protected void LogIn()
        {
            var login = (LoginPage)Shown();
            Find<Entry>(login, "userentry").Text = "ravi";
            Find<Entry>(login, "pwdentry").Text = "secret";
            Tap(LoginButton(login));
            // Single fails unless TamilNadu appears exactly once in the list the login page shows.
            Find<ListView>(login, "listview").SelectedItem =
                Find<ListView>(login, "listview").ItemsSource.Cast<Models.WarehouseView>().Single(w => w.Warehousename == "TamilNadu");
            Tap(Find<Button>(login, "btnWh"));
        }

        // The page's first button.
        protected static Button LoginButton(LoginPage login) => Buttons(login).First();
    }
}
