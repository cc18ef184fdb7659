/*
 * Builds the app's navigation with Login as the first item, which makes it the page shown at
 * start. Login and the products page stay out of the flyout; a flyout menu entry reaches the
 * products page by route and passes the login warehouse as a query value.
 */
using WelmeRia.Views;
using Xamarin.Forms;

namespace WelmeRia
{
    public class AppShell : Shell
    {
        public AppShell()
        {
            Items.Add(new ShellItem { FlyoutItemIsVisible = false, Items = { Content<LoginPage>("Login") } });
            Items.Add(Content<HomePage>("Home"));
            Items.Add(new ShellItem { FlyoutItemIsVisible = false, Items = { Content<ProductItemPage>("Products") } });
            // The flyout's Products entry hands the warehouse chosen at login to the page.
            Items.Add(new MenuItem
            {
                Text = "Products",
                Command = new Command(async () => await GoToAsync($"//{nameof(ProductItemPage)}?warehouse={System.Uri.EscapeDataString((Application.Current as App).Warehouse ?? "")}"))
            });
            Items.Add(Content<OrderPage>("Order"));
        }

        /// <summary>
        /// Routes are the page types' names, which the menu entry's address matches.
        /// </summary>
        static ShellContent Content<TPage>(string title) =>
            new ShellContent { Title = title, Route = typeof(TPage).Name, ContentTemplate = new DataTemplate(typeof(TPage)) };
    }
}
