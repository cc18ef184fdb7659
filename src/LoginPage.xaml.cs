/*
 * Runs a login screen that, after the view model reports validation, reveals a warehouse picker.
 * Typing filters a fixed list of three warehouses by name prefix. Choosing one fills the search
 * box and shows a button that stores the name on the app and navigates home with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelmeRia.Models;
using WelmeRia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelmeRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        LoginViewModel _viewmodel;

        public LoginPage()
        {
            InitializeComponent();
            // One view model instance is both the binding context and the source of Validated in
            // Button_Clicked.
            BindingContext= _viewmodel = new LoginViewModel();
            NavigationPage.SetTitleIconImageSource(this, ImageSource.FromFile("icon_feed.png"));
            listview.ItemsSource = GetWarehouses();
        }

        private void listview_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (WarehouseView)e.SelectedItem;
            if(item!=null)
            {
                wsearch.Text = item.Warehousename;
                btnWh.IsVisible = true;
            }
        }
        private void wsearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            listview.IsVisible = true;
            // Any text change, including clearing the box, shows the list; empty text returns all
            // three warehouses.
            listview.ItemsSource = GetWarehouses(e.NewTextValue);
        }
        IEnumerable<WarehouseView> GetWarehouses(string searchText = null)
        {
            List<WarehouseView> warehouses = new List<WarehouseView>();
            warehouses.Add(new WarehouseView() { WarehouseId = "1", Warehousename = "Nellore" });
            warehouses.Add(new WarehouseView() { WarehouseId = "2", Warehousename = "TamilNadu" });
            warehouses.Add(new WarehouseView() { WarehouseId = "3", Warehousename = "WestBengal" });
            if (string.IsNullOrEmpty(searchText))
            {
                return warehouses;
            }
            else
                return warehouses.Where(p => p.Warehousename.StartsWith(searchText));
        }
        void Button_Clicked(object sender, EventArgs e)
        {
            if(_viewmodel.Validated)
            {
                warehousestk.IsVisible = true;
            }
        }

        async void btnWh_Clicked(object sender, EventArgs e)
        {
            (Application.Current as App).Warehouse = wsearch.Text;
            // Escaping keeps spaces or symbols in the name intact as a query value.
            await Shell.Current.GoToAsync($"//HomePage?warehouse={Uri.EscapeDataString(wsearch.Text)}");
        }
    }
}
