/*
 * Code-behind for a MAUI page that buys stock through a view model passed to its constructor. Both
 * handlers cast BindingContext back to that view model, so it must stay that type. The buy click
 * awaits the view model's Buy. It then shows either a summary of the first returned stock or the
 * returned error message. The two picker handlers run the same owner/account checks, and they only
 * warn without changing the selection.
 */
using Microsoft.Maui.Controls;
using MyStock.ViewModels;
using System;

namespace MyStock.Pages;

public partial class BuyStockPage : ContentPage
{
	public BuyStockPage(BuyStockPageVM model)
    {
		InitializeComponent();
        // BindingContext is the only place the view model is kept; every handler reads it back
        // from here.
        BindingContext = model;
    }

    private async void Buy_Clicked(object sender, EventArgs e)
    {
        BuyStockPageVM pageVM = (BuyStockPageVM)BindingContext;

        StockPriceTools.Model.UIMyStock uIMyStock = await pageVM.Buy();

        // An errorCode of 0 means success, and on success stocks[0] is read without a count check,
        // so Buy must return at least one stock.
        if (uIMyStock.error.errorCode == 0) { 
            string buyStr = string.Empty;

            buyStr += "Bought " + uIMyStock.stocks[0].purchaseVolume.ToString("#");
            buyStr += " shares of " + uIMyStock.stocks[0].stockName;
            // Format "#.##" drops trailing zeros, so 12.50 prints "12.5" and 0.5 prints ".5".
            buyStr += " for $" + uIMyStock.stocks[0].purchasePrice.ToString("#.##");
            buyStr += " on " + uIMyStock.stocks[0].purchaseDate.ToString("d");

            await DisplayAlert("Success", buyStr, "OK");
        }
        else
        {
            await DisplayAlert("Error", uIMyStock.error.errorMessage, "OK");
        }
    }

    private async void Picker_SelectedAccountIndexChanged(object sender, EventArgs e)
    {
        BuyStockPageVM pageVM = (BuyStockPageVM)BindingContext;

        // The checks run in order, and the first matching pair shows its warning and returns. The
        // alert is not awaited, so the handler finishes before the user dismisses it.
        if (pageVM.SelectedAccount == "TFSA" && pageVM.SelectedOwner == "Joint")
        {
            DisplayAlert("Warning", "Joint does not have a TFSA", "OK");
            return;
        }
        if (pageVM.SelectedAccount == "USDNonReg")
        {
            if (pageVM.SelectedOwner == "Joint" || pageVM.SelectedOwner == "Robin")
            {
                DisplayAlert("Warning", "Neither Joint nor Robin Accounts have a USD", "OK");
                return;
            }
        }
        if (pageVM.SelectedAccount == "NonReg" && pageVM.SelectedOwner == "Robin")
        {
            DisplayAlert("Warning", "Robin does not have a Non-Registered Account", "OK");
        }
    }

    private void Picker_SelectedIndexOwnerChanged(object sender, EventArgs e)
    {
        BuyStockPageVM pageVM = (BuyStockPageVM)BindingContext;

        // These are the same checks as the account picker, so changing either picker gives the
        // same warning for a given pair.
        if (pageVM.SelectedAccount == "TFSA" && pageVM.SelectedOwner == "Joint")
        {
            DisplayAlert("Warning", "Joint does not have a TFSA", "OK");
            return;
        }
        if (pageVM.SelectedAccount == "USDNonReg")
        {
            if (pageVM.SelectedOwner == "Joint" || pageVM.SelectedOwner == "Robin")
            {
                DisplayAlert("Warning", "Neither Joint nor Robin Accounts have a USD", "OK");
                return;
            }
        }
        if (pageVM.SelectedAccount == "NonReg" && pageVM.SelectedOwner == "Robin")
        {
            DisplayAlert("Warning", "Robin does not have a Non-Registered Account", "OK");
            return;
        }
    }
}
