using Xamarin.Forms;

namespace WelmeRia.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool Validated { get; private set; }

        // Runs before the Login button's Clicked handler, which reads Validated at once.
        public Command SaveCommand { get; }

        public LoginViewModel()
        {
            SaveCommand = new Command(() =>
                Validated = !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password));
        }
    }
}
