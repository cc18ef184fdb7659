/*
 * A product list page where each row's minus and plus buttons change a cart quantity on the view
 * model's Products, and checkout copies the items with a positive quantity into reviewProducts
 * before opening a modal review page. Each time the page appears, the view model's OnAppearing
 * runs, then quantities from an earlier review are copied back onto products with the same id. The
 * click handlers find the id label and quantity button by fixed child positions in the row's
 * StackLayouts, so they depend on the XAML row layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelmeRia.ViewModels;
using WelmeRia.Models;

namespace WelmeRia.Views
{
    [QueryProperty(nameof(Warehouse), "warehouse")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductItemPage : ContentPage
    {
        private ProductsItemViewModel _viewModel;
        public string Warehouse
        {
            set
            {

                // The query value arrives URL-escaped, so it is unescaped for display; the setter
                // only writes the label and keeps no copy.
                lblWh.Text = Uri.UnescapeDataString(value);
            }
        }

        public ProductItemPage()
        {
            InitializeComponent();

            BindingContext = _viewModel = new ProductsItemViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.OnAppearing();
            // Runs after the view model's OnAppearing, so quantities are applied to the product
            // list as it stands after that call.
            DisplayCartItems();
            
        }
        private void DisplayCartItems()
        {
            for (int i = 0; i < _viewModel.Products.Count; i++)
            {
                int pid = _viewModel.Products[i].ProductId;
                // reviewProducts is null until the first checkout, so nothing is copied then; if
                // several review entries share an id, the last one wins.
                for (int j = 0; _viewModel.reviewProducts != null && j < _viewModel.reviewProducts.Count; j++)
                {
                    if (_viewModel.reviewProducts[j].ProductId == pid )
                    {
                        _viewModel.Products[i].CartQty = _viewModel.reviewProducts[j].CartQty;
                    }
                }
            } 
        }

        private void minusButton_Clicked(object sender, EventArgs e)
        {
            // The button's grandparent is the row: child 0 holds a nested layout whose first
            // element is the id label, and child 1 holds the quantity button at index 1.
            StackLayout parent = (sender as Button).Parent.Parent as StackLayout;
            Label lblProdId = ((parent.Children[0] as StackLayout).Children[1] as StackLayout).Children[0] as Label;
            int productid = 0;
            if (lblProdId != null)
            {
                productid = Convert.ToInt32(lblProdId.Text);
                // SingleOrDefault throws if two products share this id.
                ProductCart productdetails = _viewModel.Products.SingleOrDefault(pv => pv.ProductId == productid);
                if (productdetails != null)
                {
                    // The quantity stops at 0, for example 1 becomes 0 and the button shows "Add",
                    // while 0 stays 0.
                    productdetails.CartQty = productdetails.CartQty>0? productdetails.CartQty - 1:productdetails.CartQty;
                    Button cartitembtn = (parent.Children[1] as StackLayout).Children[1] as Button;
                    if (productdetails.CartQty == 0)
                    {
                        cartitembtn.Text = "Add";
                    }
                    else
                    {
                        cartitembtn.Text = productdetails.CartQty.ToString(); 
                    }
                }
            }
        }

        private void plusButton_Clicked(object sender, EventArgs e)
        {
            StackLayout parent = (sender as Button).Parent.Parent as StackLayout;
            Label lblProdId = ((parent.Children[0] as StackLayout).Children[1] as StackLayout).Children[0] as Label;
            int productid = 0;
            if (lblProdId != null)
            {
                productid = Convert.ToInt32(lblProdId.Text);
                ProductCart productdetails = _viewModel.Products.SingleOrDefault(pv => pv.ProductId == productid);
                if (productdetails != null)
                {
                    // There is no upper limit, for example 2 becomes 3 and the button shows "3".
                    productdetails.CartQty = productdetails.CartQty + 1;
                    Button cartitembtn = (parent.Children[1] as StackLayout).Children[1] as Button;
                    cartitembtn.Text = productdetails.CartQty.ToString();
                }
            }
        }

        private async void checkoutbutton_Clicked(object sender, EventArgs e)
        {
            ObservableCollection<ProductCart> productscart = new ObservableCollection<ProductCart>();

            for (int i = 0; i < _viewModel.Products.Count; i++)
            {
                if (_viewModel.Products[i].CartQty > 0)
                {
                    // Builds a new object with four fields, so later edits to a row's quantity do
                    // not change the cart copy.
                    ProductCart productdetails = new ProductCart() { CartQty = _viewModel.Products[i].CartQty,
                        CaseRate = _viewModel.Products[i].CaseRate,
                        ProductId=_viewModel.Products[i].ProductId,
                        Productname=_viewModel.Products[i].Productname,
                        };
                    productscart.Add(productdetails);
                }
            }
            // With no positive quantities there is no navigation, and reviewProducts keeps its
            // earlier value.
            if (productscart.Count > 0)
            {
                _viewModel.reviewProducts = productscart;
                // The review page receives this same view model, so its changes to reviewProducts
                // are what DisplayCartItems reads on the next appearance.
                await Navigation.PushModalAsync(new NavigationPage(new ProductReviewPage(_viewModel)));
            }
        }
    }
}
