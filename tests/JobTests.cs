/*
 * Walks the user's jobs end to end: start on login, log in and pick a warehouse, choose quantities
 * and check out, edit and save the cart on review, then pick a dealer. Review and order tests
 * build their pages directly from a fixed cart.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using WelmeRia.Services;
using WelmeRia.Models;
using WelmeRia.ViewModels;
using WelmeRia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace WelmeRia.Tests
{
    // One test a job, in the order a user meets them.
    public class JobTests : AppDriver
    {
        [Fact]
        public void StartOpensOnLogin()
        {
            Assert.IsType<LoginPage>(Shown());
        }

        [Fact]
        public void LoginOpensThePickerOnlyWithBothFields()
        {
            var login = (LoginPage)Shown();
            var picker = Find<StackLayout>(login, "warehousestk");
            Find<Entry>(login, "userentry").Text = "ravi";
            // Only the user name is filled, so the picker must stay hidden.
            Tap(LoginButton(login));
            Assert.False(picker.IsVisible);

            Find<Entry>(login, "pwdentry").Text = "secret";
            Tap(LoginButton(login));
            Assert.True(picker.IsVisible);
        }

        [Fact]
        public void PickingAWarehouseStoresItAndShowsItOnHome()
        {
            var login = (LoginPage)Shown();
            Find<Entry>(login, "userentry").Text = "ravi";
            Find<Entry>(login, "pwdentry").Text = "secret";
            Tap(LoginButton(login));
            var list = Find<ListView>(login, "listview");
            // Typing narrows the warehouse list; "Ta" leaves just TamilNadu.
            Find<Entry>(login, "wsearch").Text = "Ta";
            var shown = list.ItemsSource.Cast<WarehouseView>().ToList();
            Assert.Equal("TamilNadu", Assert.Single(shown).Warehousename);

            list.SelectedItem = shown[0];
            // Choosing a warehouse writes its name into the search box and shows the confirm
            // button.
            Assert.Equal("TamilNadu", Find<Entry>(login, "wsearch").Text);
            Assert.True(Find<Button>(login, "btnWh").IsVisible);

            Tap(Find<Button>(login, "btnWh"));
            Assert.Equal("TamilNadu", app.Warehouse);
            var home = Assert.IsType<HomePage>(Shown());
            Assert.Equal("TamilNadu", Find<Label>(home, "lblWarehouse").Text);
        }

        [Fact]
        public void ProductsShowsTheWarehouseAndChecksOutChosenQuantities()
        {
            LogIn();
            ((IShellController)Shell).OnFlyoutItemSelected(Shell.Items.Single(i => i is IMenuItemController));
            var products = Assert.IsType<ProductItemPage>(Shown());
            Assert.Equal("TamilNadu", Find<Label>(products, "lblWh").Text);
            var list = Find<CollectionView>(products, "ItemsListView");
            var model = (ProductsItemViewModel)products.BindingContext;
            Assert.Equal(new[] { "Neem Guard", "Bio Grow", "Soil Plus" }, model.Products.Select(p => p.Productname));

            // Buttons in template order: 0 lowers the quantity, 1 shows it, 2 raises it. Three
            // raises and one lowering take Neem Guard from 0 to 2.
            var neem = Row(list, model.Products[0]);
            Tap(neem[2]);
            Tap(neem[2]);
            Tap(neem[2]);
            Tap(neem[0]);
            Assert.Equal("2", neem[1].Text);
            Tap(Find<Button>(products, "checkoutbutton"));
            var review = Modal<ProductReviewPage>(products);
            var item = Assert.Single(model.reviewProducts);
            // Only products with a quantity go to review, so just Neem Guard, at 2 cases of
            // 120.50.
            Assert.Equal((1, 2, 120.50m), (item.ProductId, item.CartQty, item.CaseRate));

            // Raising the review row to 3 must show on the products page once the review closes
            // and the page appears again.
            Tap(Row(Find<CollectionView>(review, "ItemsListView"), item)[2]);
            products.Navigation.PopModalAsync();
            Appear(products);
            Assert.Equal(new[] { 3, 0, 0 }, model.Products.Select(p => p.CartQty));
        }

        [Fact]
        public void ReviewRecomputesTheTotalSavesAndSubmitsTheCart()
        {
            var model = new ProductsItemViewModel();
            model.reviewProducts = new ObservableCollection<ProductCart>
            {
                new ProductCart { ProductId = 1, Productname = "Neem Guard", CaseRate = 120.50m, CartQty = 2 },
                new ProductCart { ProductId = 3, Productname = "Soil Plus", CaseRate = 45.25m, CartQty = 1 },
            };
            var review = new ProductReviewPage(model);
            // 2 × 120.50 + 1 × 45.25 = 241 + 45.25 = 286.25.
            Assert.Equal(286.25m, decimal.Parse(Find<Label>(review, "lblOrderTotal").Text));
            var list = Find<CollectionView>(review, "ItemsListView");
            // Neem Guard goes to 3 and Soil Plus to 0, which shows Add: 3 × 120.50 + 0 = 361.50.
            Tap(Row(list, model.reviewProducts[0])[2]);
            var soil = Row(list, model.reviewProducts[1]);
            Tap(soil[0]);
            Assert.Equal("Add", soil[1].Text);
            Assert.Equal(361.50m, decimal.Parse(Find<Label>(review, "lblOrderTotal").Text));

            int saved = ClientApiServer.SavedRows.Count;
            Tap(Find<Button>(review, "saveCart"));
            // Saving doesn't finish within the tap, so wait up to ten seconds; only the nonzero
            // Neem Guard row is sent.
            Assert.True(SpinWait.SpinUntil(() => ClientApiServer.SavedRows.Count > saved, 10000));
            var row = Assert.Single(ClientApiServer.SavedRows.Skip(saved));
            Assert.Equal("{\"CartId\":0,\"ProductId\":1,\"Quantity\":3,\"Rate\":120.50,\"UserId\":1}", row.ToString());

            // An error page from the server is told to the user, as a platform shows alerts.
            string alert = null;
            // With this flag set, DisplayAlert sends its message through MessagingCenter at once,
            // where the handler records it and answers the alert.
            review.IsPlatformEnabled = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => { alert = args.Message; args.SetResult(true); });
            string url = ClientApi.Url;
            try
            {
                // The extra path segment makes the server answer 404; the finally puts Url back so
                // later tests reach the real routes.
                ClientApi.Url += "missing/";
                Tap(Find<Button>(review, "saveCart"));
            }
            finally
            {
                ClientApi.Url = url;
            }
            Assert.True(SpinWait.SpinUntil(() => alert != null, 10000));
            Assert.Contains("404", alert);
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);

            // Submitting opens the order page as a modal, whose dealers load when it appears.
            Tap(Find<Button>(review, "submitbutton"));
            var order = Modal<OrderPage>(review);
            Assert.NotEmpty(((DealerViewModel)order.BindingContext).Dealers);
        }

        [Fact]
        public void OrderFiltersDealersAndTotalsAtTheDealersDiscount()
        {
            var cart = Cart();
            var order = new OrderPage(cart);
            Appear(order);
            var list = Find<ListView>(order, "listview");
            var search = (SearchBar)((StackLayout)((StackLayout)order.Content).Children[0]).Children[2];
            // Searching "B" keeps just the two B dealers and drops Arun Agencies.
            search.Text = "B";
            Assert.Equal(new[] { "Bharat Traders", "Balaji Stores" }, list.ItemsSource.Cast<DealerView>().Select(d => d.Dealername));

            search.Text = "";
            var arun = list.ItemsSource.Cast<DealerView>().First();
            // Selecting the same dealer twice must give the same total from the 401 base (2 ×
            // 120.50 + 2 × 80), and the cart's rates stay as they were, so the discount doesn't
            // stack on an earlier result.
            for (int i = 0; i < 2; i++)
            {
                list.SelectedItem = null;
                list.SelectedItem = arun;
                Assert.Equal("Arun Agencies", Find<Label>(order, "lblDealer").Text);
                Assert.Equal(358.895m, decimal.Parse(Find<Label>(order, "lblOrderTotal").Text));
            }
            Assert.Same(cart, Find<CollectionView>(order, "OrderItemsListView").ItemsSource);
            Assert.Equal(new[] { 120.50m, 80m }, cart.Select(p => p.CaseRate));
        }

        internal static ObservableCollection<ProductCart> Cart() => new ObservableCollection<ProductCart>
        {
            new ProductCart { ProductId = 1, Productname = "Neem Guard", CaseRate = 120.50m, CartQty = 2 },
            new ProductCart { ProductId = 2, Productname = "Bio Grow", CaseRate = 80m, CartQty = 2 },
        };
    }
}
