/*
 * Lets the user pick a dealer and shows the discounted total of the cart items passed in. A dealer
 * is chosen either from the filtered search list or from a button inside a dealer row. Both paths
 * work out the dealer's discount percentage the same way, pass it to GetOrderTotal, and then
 * reveal the panel with the dealer name, the total and the cart items. The search list reads
 * dealers from the shared DealerViewModel.
 */
using WelmeRia.Models;
using WelmeRia.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelmeRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPage : ContentPage
    {
        private DealerViewModel _viewModel;
        private int selectedDealer;

        /// <summary>
        /// Cart lines being totalled. This is set only by the collection constructor, so with the
        /// other constructors every total comes out as 0.
        /// </summary>
        ObservableCollection<ProductCart> _reviewProducts;
        public OrderPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new DealerViewModel();
            listview.ItemsSource = GetDealerViews();
        }

        public OrderPage(ObservableCollection<ProductCart> reviewProducts)
        {
            InitializeComponent();
            _reviewProducts = reviewProducts;
            BindingContext = _viewModel = new DealerViewModel();
            listview.ItemsSource = GetDealerViews();
        }
        /// <summary>
        /// Unlike the other constructors, this one does not fill the dealer list or set any cart
        /// items.
        /// </summary>
        public OrderPage(DealerViewModel viewmodel)
        {
            InitializeComponent();            
            _viewModel = viewmodel;
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.OnAppearing();
            // Clears the dealer label each time the page is shown.
            lblDealer.Text = "";
        }

        private void Button_Clicked(object sender, System.EventArgs e)
        {
            // Expects the button's parent StackLayout to hold, as its first child, a Label whose
            // text is the dealer id.
            Label selDealerIdLbl = (Label)((StackLayout)(sender as Button).Parent).Children[0];
            if (selDealerIdLbl != null)
            {
                selectedDealer = Convert.ToInt32(selDealerIdLbl.Text);
                // Dealer ids are compared as strings. SingleOrDefault throws if two dealers share
                // the same id.
                var dealer = _viewModel.Dealers.SingleOrDefault(d => d.DealerId == selectedDealer.ToString());
                if (dealer != null)
                {
                    decimal discper = Convert.ToDecimal(dealer.Discountper);
                    decimal specialdiscper = Convert.ToDecimal(dealer.SpecialDiscountper);
                    decimal dealerdisc = (discper > 0) ? discper : 0;
                    if (dealerdisc > 0)
                    {
                        // The special discount is a percentage of the base discount, and it
                        // applies only when a base discount exists. For example, 10% with a 5%
                        // special gives 10 + 10*5*0.01 = 10.5%.
                        dealerdisc = dealerdisc + ((specialdiscper > 0) ? (discper * specialdiscper * 0.01m) : 0);
                    }
                    decimal ordertotal = GetOrderTotal(dealerdisc);
                    lblDealer.Text = dealer.Dealername;
                    lblOrderTotal.Text = ordertotal.ToString();
                    OrderItemsListView.ItemsSource = _reviewProducts;
                    otherStk.IsVisible = true;
                    otherStk.HeightRequest = 250;
                }
            }
        }

        private decimal GetOrderTotal(decimal dealerdisc)
        {
            decimal ordertotal = 0;
            if (_reviewProducts != null)
            {
                foreach (ProductCart p in _reviewProducts)
                {
                    int qty = p.CartQty;
                    // Takes the percentage off each case rate. For example, 200 at 10.5% gives 200
                    // - 21 = 179, and a quantity of 3 adds 537.
                    decimal price = p.CaseRate - p.CaseRate * dealerdisc * 0.01m;
                    ordertotal += qty * price;
                }
            }
            return ordertotal;
        }
        private IEnumerable<DealerView> GetDealerViews(string searchText = null)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return _viewModel.Dealers;
            }

            // Uses a case-sensitive prefix match on the dealer name. An empty or null search
            // returns every dealer.
            return _viewModel.Dealers.Where(p => p.Dealername.StartsWith(searchText));
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            listview.IsVisible = true;
            listview.ItemsSource = GetDealerViews(e.NewTextValue);
        }

        private void listview_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var dealer = e.SelectedItem as DealerView;
            if (dealer != null)
            {
                // Hides the list after a pick so the order panel can take its place.
                listview.IsVisible = false;
                int dealerid = Convert.ToInt32(dealer.DealerId);
                decimal discper = Convert.ToDecimal(dealer.Discountper);
                decimal specialdiscper = Convert.ToDecimal(dealer.SpecialDiscountper);
                decimal dealerdisc = (discper > 0) ? discper : 0;
                if (dealerdisc > 0)
                {
                    dealerdisc = dealerdisc + ((specialdiscper > 0) ? (discper * specialdiscper * 0.01m) : 0);
                }
                decimal ordertotal = GetOrderTotal(dealerdisc);
                lblDealer.Text = dealer.Dealername;
                lblOrderTotal.Text = ordertotal.ToString();
                OrderItemsListView.ItemsSource = _reviewProducts;
                otherStk.IsVisible = true;
                otherStk.HeightRequest = 450;
            }
        }
    }
}
