/*
 * A cart review page that lets the user adjust quantities of the view model's products, keeps a
 * running order total label current, and either posts the cart to the web API or opens an order
 * page. Every handler reads and changes the same reviewProducts list on the view model, so
 * quantities changed here are the ones that are totalled, saved and passed on. The plus and minus
 * handlers find their product by walking up from the tapped button through the item template's
 * layout tree, so they depend on that exact nesting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelmeRia.Services;
using WelmeRia.Views;
using WelmeRia.ViewModels;
using WelmeRia.Models;
using Newtonsoft.Json;

namespace WelmeRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductReviewPage : ContentPage
    {
        /// <summary>
        /// Holds the reviewProducts list that every handler and the total calculation share.
        /// </summary>
        ProductsItemViewModel _viewModel;
        public ProductReviewPage()
        {
            InitializeComponent();
           
        }

        public ProductReviewPage(ProductsItemViewModel viewmodel)
        {
            InitializeComponent();
            _viewModel = viewmodel;
            BindingContext = _viewModel;
            Decimal order_total = GetOrderTotal();
            // Math.Round on a decimal rounds midpoints to even, so a total of 12.375 shows as
            // 12.38 and 12.345 as 12.34.
            lblOrderTotal.Text =  Math.Round(order_total,2).ToString();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.OnAppearing();
        }

        /// <summary>
        /// Sums quantity times case rate over products with a positive quantity; an empty list
        /// gives 0. For example, quantities 2 and 0 at rates 5.50 and 9 give 11.00.
        /// </summary>
        Decimal GetOrderTotal()
        {
            Decimal total=0;
            for(int i=0;i< _viewModel.reviewProducts.Count; i++)
            {
                if (_viewModel.reviewProducts[i].CartQty > 0)
                {
                    total += _viewModel.reviewProducts[i].CartQty * _viewModel.reviewProducts[i].CaseRate;
                }
            }
            return total;
        }
        private void minusButton_Clicked(object sender, EventArgs e)
        {
            // Two parents up from the button is the item's layout; its first child's second
            // child's first child must be the label holding the product id, or the casts throw.
            StackLayout ProductReviewItem =(StackLayout)(sender as Button).Parent.Parent;
            
            Label productident = (Label)((StackLayout)(((StackLayout)(ProductReviewItem.Children[0])).Children[1])).Children[0];
            
            int productid = 0;
            if (productident != null)
            {
                // A non-numeric label text throws here, while null text converts to 0.
                productid = Convert.ToInt32(productident.Text);
               
                ProductCart product =
               _viewModel.reviewProducts.SingleOrDefault(pv => pv.ProductId == productid);
                
                if (product != null)
                {
                    // The quantity stops at zero rather than going negative.
                    product.CartQty = product.CartQty > 0 ? product.CartQty - 1 : product.CartQty;

                    // The item's second child holds the quantity button as its second child, whose
                    // text doubles as the quantity display.
                    Button qtybutton = (Button)(((StackLayout)(ProductReviewItem.Children[1])).Children[1]);
                    if(product.CartQty == 0)
                    {
                        qtybutton.Text = "Add";
                    }
                    else
                    {
                        qtybutton.Text = product.CartQty.ToString();
                    }
 
                    Decimal order_total = GetOrderTotal();
                    lblOrderTotal.Text = Math.Round(order_total, 2).ToString();
                }
            }
        }
        /// <summary>
        /// Appends one entry per product with a positive quantity, using fixed CartId 0 and UserId
        /// 1, and returns the list's total count, including anything already in it.
        /// </summary>
        int GetCartProducts(List<CartProduct> cartproducts)
        {
            for (int i = 0; i < _viewModel.reviewProducts.Count; i++)
            {
                if (_viewModel.reviewProducts[i].CartQty > 0)
                {
                    cartproducts.Add(new CartProduct() { CartId = 0, ProductId = _viewModel.reviewProducts[i].ProductId, Quantity = _viewModel.reviewProducts[i].CartQty, Rate = _viewModel.reviewProducts[i].CaseRate, UserId = 1 });
                }
            }
            return cartproducts.Count;
        }
        /// <summary>
        /// Sends the list as a JSON body and returns the server's reply parsed as an integer.
        /// </summary>
        async Task<int> SaveCart(List<CartProduct> cartproducts)
        {
            
            using HttpContent cont = new StringContent(JsonConvert.SerializeObject(cartproducts),
                        Encoding.UTF8, "application/json");
            
            using HttpClient client = new HttpClient();
            // The post is awaited, so the UI thread stays free. An error status throws, and so
            // does a reply that isn't a number.
            HttpResponseMessage response = await client.PostAsync(ClientApi.Url + "api/Product/PostCartdata", cont);
            string returncode = await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
            return Convert.ToInt32(returncode);

        }
        private async void submitbutton_Clicked(object sender, EventArgs e)
        {
            List<CartProduct> cartproducts = new List<CartProduct>();
            // An empty cart does nothing; the built list is only used for this check, since the
            // order page receives reviewProducts itself.
            if(GetCartProducts(cartproducts) == 0)
            {
                return;
            }
            Page pagetonavigate = null;
            // An OrderPage already on the stack has a parent and the items it was built with, so
            // it is taken off and a new one shows the cart as it is now.
            foreach (Page page in Navigation.NavigationStack.AsEnumerable())
            {
                if(page is OrderPage)
                {
                    pagetonavigate = page;
                    break;
                }
                
            }
            if (pagetonavigate != null)
            {
                Navigation.RemovePage(pagetonavigate);
                await Navigation.PushModalAsync(new NavigationPage(new OrderPage(_viewModel.reviewProducts)));
            }
            else
            {
              pagetonavigate  = new OrderPage(_viewModel.reviewProducts);
              await Navigation.PushModalAsync(new NavigationPage(pagetonavigate));
            }
            
        }
        private void plusButton_Clicked(object sender, EventArgs e)
        {
            StackLayout ProductReviewItem = (StackLayout)(sender as Button).Parent.Parent;

            Label productident = (Label)((StackLayout)(((StackLayout)(ProductReviewItem.Children[0])).Children[1])).Children[0];

            int productid = 0;
            if (productident != null)
            {
                productid = Convert.ToInt32(productident.Text);

                ProductCart product =
               _viewModel.reviewProducts.SingleOrDefault(pv => pv.ProductId == productid);

                if (product != null)
                {
                    // There is no upper limit on the quantity.
                    product.CartQty += 1;
                    
                    Button qtybutton = (Button)(((StackLayout)(ProductReviewItem.Children[1])).Children[1]);
                    qtybutton.Text = product.CartQty.ToString();

                    Decimal order_total = GetOrderTotal();
                    lblOrderTotal.Text = Math.Round(order_total, 2).ToString();
                }
            }
        }

        private async void saveCart_Clicked(object sender, EventArgs e)
        {
            List<CartProduct> cartproducts = new List<CartProduct>();
            // An empty cart returns without telling the user, and a successful save shows no
            // message either.
            if (GetCartProducts(cartproducts) == 0)
            {
                return;
            }
            try
            {
                await SaveCart(cartproducts);
            }
            catch (Exception ex)
            {
                // A failed save is told to the user rather than thrown out of the handler.
                await DisplayAlert("Save Cart", "The cart was not saved: " + ex.Message, "OK");
            }
        }

    }
}
