/*
 * Holds the order page's dealer list and refills it from the server when the page appears or the
 * command runs, which a pull-to-refresh uses.
 */
using System.Collections.ObjectModel;
using WelmeRia.Models;
using WelmeRia.Services;
using Xamarin.Forms;

namespace WelmeRia.ViewModels
{
    public class DealerViewModel : BaseViewModel
    {
        public ObservableCollection<DealerView> Dealers { get; } = new ObservableCollection<DealerView>();

        public Command LoadItemsCommand { get; }

        public DealerViewModel()
        {
            LoadItemsCommand = new Command(OnAppearing);
        }

        public void OnAppearing() => LoadItems(Dealers, ClientApi.GetDealers);
    }
}
