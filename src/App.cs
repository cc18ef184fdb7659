using Xamarin.Forms;

namespace WelmeRia
{
    public class App : Application
    {
        // The warehouse chosen at login.
        public string Warehouse { get; set; }

        public App()
        {
            MainPage = new AppShell();
        }
    }
}
