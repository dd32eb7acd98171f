using MyStock.ViewModels;
using StockPriceTools.Model;

namespace MyStock.Pages;

public partial class LoginPage : ContentPage
{
    public LoginPage(LoginPageVM vm)
    {
        InitializeComponent();
        // Button_Clicked casts BindingContext back to LoginPageVM, so assigning any other type
        // here makes that cast throw.
        BindingContext = vm;
    }
    private async void Button_Clicked(object sender, EventArgs e)
    {
        UILoginData result = await ((LoginPageVM)this.BindingContext).Login();

        // Success hands the user name to the App's Login, while failure shows the returned error
        // message in an alert.
        if (result.bloggedIn)
        {
            ((App)Microsoft.Maui.Controls.Application.Current).Login(_userName: result.userName);
        }
        else {
            await DisplayAlert("Error", result.error.errorMessage, "OK");
        }
    }
}
