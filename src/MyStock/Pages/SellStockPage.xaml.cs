/*
 * Code-behind for a sell-stock page that passes picker changes and button clicks to its
 * SellStockPageVM binding context and shows the results or error messages in alert dialogs. The
 * bPageReady flag gates the account and stock pickers: their change events are ignored until
 * OnAppearing has reloaded the valid stocks and set the default owner and account.
 */
using MyStock.ViewModels;
using StockPriceTools.Model;

namespace MyStock.Pages;

public partial class SellStockPage : ContentPage
{
    /// <summary>
    /// Stays false from construction until OnAppearing; while false, account and stock selection
    /// changes do not call the view model.
    /// </summary>
    private bool bPageReady;

    public SellStockPage(SellStockPageVM model)
    {
        bPageReady = false;
        InitializeComponent();
        this.BindingContext = model;
        model.LoadValidStocks();
    }

    /// <summary>
    /// Unlike the account and stock handlers, this one is not gated by bPageReady.
    /// </summary>
    private async Task OwnerPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        UIErrorCode ret = await ((SellStockPageVM)(this.BindingContext)).OnOwnerChanged();

        if (ret.errorCode != 0)
        {
            DisplayAlert("Error", ret.errorMessage, "OK");
        }
    }

    private async void AccountPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (bPageReady == true )
        {
            UIErrorCode ret = await ((SellStockPageVM)(this.BindingContext)).OnAccountChanged();

            if (ret.errorCode != 0)
            {
                DisplayAlert("Error", ret.errorMessage, "OK");
            }
        }
    }

    private async void StockName_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (bPageReady == true)
        {
            UIErrorCode ret = await ((SellStockPageVM)(this.BindingContext)).OnStockNameChanged();

            if (ret.errorCode != 0)
            {
                DisplayAlert("Error", ret.errorMessage, "OK");
            }
        }
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();
        // Advice could be changed from buy, so refresh the choice list
        ((SellStockPageVM)(this.BindingContext)).LoadValidStocks();
        // Because PageReady is set, then choice of account triggers reload of the selected account stock list. 
        this.bPageReady = true;
        ((SellStockPageVM)(this.BindingContext)).SelectedAccount = "NonReg";
        ((SellStockPageVM)(this.BindingContext)).SelectedOwner = "Joint";
        // Once the defaults are assigned, the stock list for the selected account is loaded
        // explicitly here.
        await ((SellStockPageVM)(this.BindingContext)).OnAccountChanged();
    }

    private async void Show_Clicked(object? sender, EventArgs e)
    {
        await DisplayAlert("Sell Details", await ((SellStockPageVM)(this.BindingContext)).ShowClicked(), "OK");
    }

    private async void Sell_Clicked(object? sender, EventArgs e)
    {
        UISoldStock soldStock = await ((SellStockPageVM)(this.BindingContext)).Sell();
        if (soldStock.error.errorCode == 0)
        {
            string msg = String.Empty;

            msg += $"Sold {soldStock.purchaseVolume.ToString("#")}";
            msg += $" shares of {soldStock.stockName}";
            msg += $" for ${soldStock.sellPrice.ToString("#.##")}";
            msg += $" on {soldStock.sellDate.ToString("d")}";
            // Profit is (sell price − purchase price) × volume. For example, 10 shares bought at
            // 20 and sold at 25 gives (25 − 20) × 10 = 50, shown as "50" by the "#.##" format.
            msg += $" earned ${((soldStock.sellPrice - soldStock.purchasePrice) * soldStock.purchaseVolume).ToString("#.##")}";
            await DisplayAlert("Success", msg, "OK");
        }
        else
        {
            await DisplayAlert("Error", soldStock.error.errorMessage, "OK");
        }
    }
}
