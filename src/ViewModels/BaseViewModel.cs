using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelmeRia.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value)
                    return;
                isBusy = value;
                OnPropertyChanged();
            }
        }

        // Replaces the items with a fresh load. It blocks until the load is done, so a page may
        // read the items as soon as it returns; it also ends a pull-to-refresh.
        protected void LoadItems<T>(ObservableCollection<T> items, Func<IEnumerable<T>> load)
        {
            try
            {
                var loaded = load();
                items.Clear();
                foreach (var item in loaded)
                    items.Add(item);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
