/*
 * Checks the edge rules under the jobs: a quantity stops at zero, an empty cart opens no review,
 * and a zero review cart neither saves nor opens the order page. Both ways of choosing a dealer
 * give its total, and pull-to-refresh reloads dealers and clears the busy flag.
 */
using System.Collections.ObjectModel;
using System.Linq;
using WelmeRia.Models;
using WelmeRia.ViewModels;
using WelmeRia.Views;
using Xamarin.Forms;
using Xunit;

namespace WelmeRia.Tests
{
    // The rules that the jobs rest on.
    public class RuleTests : AppDriver
    {
        [Fact]
        public void QuantitiesStopAtZeroAndAnEmptyCartGoesNowhere()
        {
            var products = new ProductItemPage();
            Appear(products);
            var model = (ProductsItemViewModel)products.BindingContext;
            var neem = Row(Find<CollectionView>(products, "ItemsListView"), model.Products[0]);
            // Lowering at zero keeps 0, and the row shows Add.
            Tap(neem[0]);
            Assert.Equal((0, "Add"), (model.Products[0].CartQty, neem[1].Text));
            // With nothing chosen, checkout pushes no modal.
            Tap(Find<Button>(products, "checkoutbutton"));
            Assert.Empty(products.Navigation.ModalStack);

            model.reviewProducts = new ObservableCollection<ProductCart> { new ProductCart { ProductId = 2, CaseRate = 80m, CartQty = 1 } };
            var review = new ProductReviewPage(model);
            Tap(Row(Find<CollectionView>(review, "ItemsListView"), model.reviewProducts[0])[0]);
            // The one case goes from 1 to 0, so the total is 0.
            Assert.Equal(0m, decimal.Parse(Find<Label>(review, "lblOrderTotal").Text));
            int saved = ClientApiServer.SavedRows.Count;
            Tap(Find<Button>(review, "saveCart"));
            Tap(Find<Button>(review, "submitbutton"));
            // Neither save nor submit acts on an all-zero cart: no row reaches the server and no
            // order page opens.
            Assert.Equal(saved, ClientApiServer.SavedRows.Count);
            Assert.Empty(review.Navigation.ModalStack);
        }

        [Fact]
        public void SpecialDiscountCountsOnlyOnAPositiveBaseByEitherWayOfChoosing()
        {
            var order = new OrderPage(JobTests.Cart());
            Appear(order);
            var dealers = ((DealerViewModel)order.BindingContext).Dealers;
            var total = Find<Label>(order, "lblOrderTotal");

            Find<ListView>(order, "listview").SelectedItem = dealers.Single(d => d.Dealername == "Balaji Stores");
            // Balaji Stores leaves the 401 base unchanged.
            Assert.Equal(401m, decimal.Parse(total.Text));

            var select = Row(Find<CollectionView>(order, "ItemsListView"), dealers.Single(d => d.Dealername == "Bharat Traders"));
            // Tapping the row's select button twice must give the same total as once and name the
            // dealer.
            Tap(select[0]);
            Tap(select[0]);
            Assert.Equal("Bharat Traders", Find<Label>(order, "lblDealer").Text);
            Assert.Equal(368.92m, decimal.Parse(total.Text));
        }

        [Fact]
        public void PullToRefreshReloadsAndEnds()
        {
            var order = new OrderPage();
            var model = (DealerViewModel)order.BindingContext;
            Assert.Empty(model.Dealers);
            // Setting IsRefreshing runs the refresh command, whose load finishes before the setter
            // returns, so the three dealers are there on the next line and IsBusy is already
            // false.
            order.FindByName<RefreshView>("rview").IsRefreshing = true;
            Assert.Equal(3, model.Dealers.Count);
            Assert.False(model.IsBusy);
            Assert.Same(model.Dealers, Find<ListView>(order, "listview").ItemsSource);
        }
    }
}
