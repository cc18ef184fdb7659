/*
 * Displays a page whose label shows the warehouse value from the navigation query, URL-decoded
 * first.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelmeRia.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(Warehouse), "warehouse")]
public partial class HomePage : ContentPage
{
    /// <summary>
    /// The query value arrives escaped, so it is unescaped before display, e.g. "A%20B" shows as "A
    /// B".
    /// </summary>
    public string Warehouse { set => lblWarehouse.Text = Uri.UnescapeDataString(value); }

    public HomePage()
    {
        InitializeComponent();
    }

}
