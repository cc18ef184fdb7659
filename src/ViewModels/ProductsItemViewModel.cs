/*
 * Holds the product list, refilled from the server each time the page appears, and a separate
 * review list that checkout fills and the review page edits; the review list stays null until
 * something sets it.
 */
using System.Collections.ObjectModel;
using WelmeRia.Models;
using WelmeRia.Services;
using Xamarin.Forms;

namespace WelmeRia.ViewModels
{
    public class ProductsItemViewModel : BaseViewModel
    {
        public ObservableCollection<ProductCart> Products { get; } = new ObservableCollection<ProductCart>();

        // The checked-out items that the review page shows and edits.
        public ObservableCollection<ProductCart> reviewProducts { get; set; }

        public Command LoadItemsCommand { get; }

        public ProductsItemViewModel()
        {
            LoadItemsCommand = new Command(OnAppearing);
        }

        public void OnAppearing() => LoadItems(Products, ClientApi.GetProducts);
    }
}
