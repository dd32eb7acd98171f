/*
 * Code-behind for the dividend form: the constructor binds the page to the view model it is given,
 * and Save_Clicked asks that view model to post the dividend, then shows either a success alert
 * built from the returned record or its error message.
 */
using MyStock.ViewModels;
using StockPriceTools.Model;

namespace MyStock.Pages;

public partial class NewDividendPage : ContentPage
{
    public NewDividendPage(NewDividendPageVM model)
    {
        InitializeComponent();
        BindingContext = model;
    }

    private async void Save_Clicked(object sender, EventArgs e)
    {
        NewDividendPageVM pageVM = (NewDividendPageVM)BindingContext;

        UIDividend uIDividend = await pageVM.AddDividend();

        // An error code of 0 means success; any other code shows the message as an error alert.
        if (uIDividend.Error.errorCode == 0)
        {
            // The "#.##" format drops trailing zeros, so 3.25 shows as 3.25, 3.00 as 3 and 0.5 as
            // .5.
            string divStr = "Dividend of $" + uIDividend.Dividend.ToString("#.##");
            divStr += " for " + uIDividend.StockName;
            divStr += " on " + uIDividend.DividendDate.ToString("d");

            await DisplayAlert("Success", divStr, "OK");
        }
        else
        {
            await DisplayAlert("Error", uIDividend.Error.errorMessage, "OK");
        }
    }
}
