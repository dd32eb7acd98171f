// Stand-in for the stock web service that MyStock calls at StockTools.URL_Prefix: the endpoints
// and query parameters that the app sends, with its state kept in memory. The accounts it accepts
// are in appsettings.json.
using Newtonsoft.Json;
using StockPriceTools.Model;

namespace StockService;

public class Store
{
    public HashSet<string> Tokens { get; } = new();
}

public static class Service
{
    public static WebApplication Create(params string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Services.AddSingleton<Store>();
        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();
        var accounts = app.Configuration.GetSection("Accounts");

        app.Use(async (context, next) =>
        {
            if (context.Request.Method == "GET" && context.Request.Query["secretKey"] != UITools.APISecretKey)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }
            await next();
        });

        // loginDetails and the answer are the AES hex text of a UILoginData in JSON.
        string Login(string loginDetails)
        {
            var login = JsonConvert.DeserializeObject<UILoginData>(UITools.DecryptString(loginDetails))!;
            login.bloggedIn = accounts[login.userName] == login.password;
            login.token = login.bloggedIn ? Guid.NewGuid().ToString("N") : "";
            login.password = "";
            if (login.bloggedIn)
            {
                store.Tokens.Add(login.token);
            }
            return UITools.EncryptString(JsonConvert.SerializeObject(login));
        }
        app.MapGet("/Token", Login);
        app.MapGet("/UILogin", Login);

        return app;
    }
}
