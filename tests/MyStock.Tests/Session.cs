using System.Globalization;
using MauiHost;
using Microsoft.AspNetCore.Builder;
using StockPriceTools.Model;
using StockService;

namespace MyStock.Tests;

/// <summary>The service stand-in, started in-process on a free loopback port with the app
/// pointed at it, and the app started in the host.</summary>
sealed class Session : IDisposable
{
    readonly WebApplication service = StockService.Service.Create("--urls", "http://127.0.0.1:0");
    public Store Store => service.Services.GetRequiredService<Store>();
    public Host Host { get; }

    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    /// <summary>With a culture's name, the app runs as on a device set to that culture until
    /// the session ends.</summary>
    public Session(string? cultureName = null)
    {
        CultureInfo.CurrentCulture = cultureName == null ? culture : new CultureInfo(cultureName);
        Task.Run(() => service.StartAsync()).Wait();
        StockTools.URL_Prefix = service.Urls.First() + "/";
        Host = new Host(TextWriter.Null);
    }

    /// <summary>Logs Alex in through the Login page; with no password, nothing is typed.</summary>
    public Session LogIn(string? password = "alex-pass")
    {
        if (password != null)
        {
            Host.Command("5 " + password);
        }
        Host.Command("6");
        return this;
    }

    /// <summary>Buys through the Buy tab: account, owner, name, price, volume, then Save.</summary>
    public Session Buy(string account, string owner, string name, string price, string volume)
    {
        foreach (string command in new[] { "tab Buy", "2 " + account, "4 " + owner, "6 " + name, "8 " + price, "10 " + volume, "14" })
        {
            Host.Command(command);
        }
        return this;
    }

    /// <summary>Calls the service stand-in directly, with a token of the app's own.</summary>
    public Session Call(string endpoint, string query)
    {
        Task.Run(async () =>
        {
            string token = (await StockTools.GetToken())!.token;
            (await new HttpClient().GetAsync($"{StockTools.URL_Prefix}{endpoint}?secretKey={UITools.APISecretKey}&token={token}&{query}")).EnsureSuccessStatusCode();
        }).Wait();
        return this;
    }

    /// <summary>Control N of the page, numbered as the host prints it.</summary>
    public T Control<T>(int n) where T : View => (T)Host.Controls[n - 1];

    public void Dispose()
    {
        Task.Run(() => service.DisposeAsync().AsTask()).Wait();
        CultureInfo.CurrentCulture = culture;
    }
}
