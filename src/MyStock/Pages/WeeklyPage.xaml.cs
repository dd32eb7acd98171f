using MyStock.ViewModels;
using StockPriceTools.Model;
namespace MyStock.Pages;

public partial class WeeklyPage : ContentPage
{
	/// <summary>
	/// The view model is assigned before InitializeComponent, so the XAML bindings resolve against
	/// it as soon as they are created.
	/// </summary>
	public WeeklyPage(WeeklyPageVM model)
	{
		BindingContext = model;
		InitializeComponent();
	}

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // The cast assumes BindingContext still holds the WeeklyPageVM from the constructor, and
        // any nonzero errorCode counts as failure.
        UIErrorCode e = await ((WeeklyPageVM)BindingContext).LoadActivity();
        if (e.errorCode != 0)
        {
            // The alert is not awaited.
            DisplayAlert("Error", e.errorMessage, "OK");
        }
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        // Repeats the load that OnAppearing runs.
        UIErrorCode err = await ((WeeklyPageVM)BindingContext).LoadActivity();
        if (err.errorCode != 0)
        {
            DisplayAlert("Error", err.errorMessage, "OK");
        }
    }
}
