/*
 * Builds the MAUI host. It registers App as the application, sets up Syncfusion controls and two
 * font aliases, then adds each page and its view model to dependency injection before building.
 */
using Syncfusion.Maui.Core.Hosting;
using MyStock.Pages;
using MyStock.Shells;
using System.Resources;
using MyStock.ViewModels;
using Microsoft.Extensions.Logging;

namespace MyStock;


public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.ConfigureSyncfusionCore()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
			});

      		// Transient registrations give every resolve a new page or view model, so no state
      		// carries over from one visit to a page to the next.
      		builder.Services.AddTransient<LoginPageVM>();
		builder.Services.AddTransient<LoginPage>();

		builder.Services.AddTransient<BuyStockPageVM>();
		builder.Services.AddTransient<BuyStockPage>();

		builder.Services.AddTransient<SellStockPageVM>();
		builder.Services.AddTransient<SellStockPage>();

		builder.Services.AddTransient<NewDividendPageVM>();
		builder.Services.AddTransient<NewDividendPage>();

		builder.Services.AddTransient<WeeklyPageVM>();
		builder.Services.AddTransient<WeeklyPage>();
		return builder.Build();
	}
}
