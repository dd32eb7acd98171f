// Stand-in for the stock web service that MyStock calls at StockTools.URL_Prefix, and for its mail
// script: the endpoints and query parameters that the app sends, with its state kept in memory.
// The accounts it accepts are in appsettings.json.
using System.Globalization;
using Newtonsoft.Json;
using StockPriceTools.Model;

namespace StockService;

public class Store
{
    public HashSet<string> Tokens { get; } = new();
    public List<Lot> Lots { get; } = new();
    public List<UISoldStock> Sales { get; } = new();
    public List<UIDividend> Dividends { get; } = new();
    public List<Data2> Outbox { get; } = new();
}

/// <summary>A purchase, and how much of it is not sold yet.</summary>
public class Lot(UIStock purchase)
{
    public UIStock Purchase { get; } = purchase;
    public double Left { get; set; } = purchase.purchaseVolume;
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

        // Fills the error and answers true when the token is not one that Token issued.
        bool Refused(string? token, UIErrorCode error)
        {
            if (token != null && store.Tokens.Contains(token))
            {
                return false;
            }
            error.errorCode = -2;
            error.errorMessage = "Not logged in";
            return true;
        }

        app.MapGet("/AddOwnedStock", (string? token, string market, string stockName, string purchasePrice, string purchaseVolume, string purchaseDate, string account, string owner) =>
        {
            var answer = new UIMyStock();
            if (Refused(token, answer.error!))
            {
                return answer;
            }
            if (!double.TryParse(purchasePrice, out double price) || price <= 0 || !double.TryParse(purchaseVolume, out double volume) || volume <= 0)
            {
                answer.error!.errorCode = -5;
                answer.error.errorMessage = "Price and volume must be positive numbers";
                return answer;
            }
            var lot = new UIStock { market = market, stockName = stockName, purchasePrice = price, purchaseVolume = volume, purchaseDate = ParseDate(purchaseDate), account = account, owner = owner };
            store.Lots.Add(new Lot(lot));
            answer.stocks!.Add(lot);
            return answer;
        });

        app.MapGet("/OwnedStock", (string? token, bool bGetAll, string? stockName, string owner, string account) =>
        {
            var answer = new UIMyStock();
            if (Refused(token, answer.error!))
            {
                return answer;
            }
            foreach (Lot lot in Held(owner, account).Where(lot => bGetAll || lot.Purchase.stockName == stockName))
            {
                UIStock stock = Part(lot.Purchase, lot.Left);
                stock.sellAdvice = Math.Round(lot.Purchase.purchasePrice * 1.1, 2);
                answer.stocks!.Add(stock);
            }
            return answer;
        });

        // Sells from the owner's and account's lots of the stock, oldest first.
        app.MapGet("/SellStock", (string? token, string stockName, string sellPrice, string sellVolume, string sellDate, string account, string owner) =>
        {
            var answer = new UIMyStock();
            if (Refused(token, answer.error!))
            {
                return answer;
            }
            List<Lot> lots = Held(owner, account).Where(lot => lot.Purchase.stockName == stockName).OrderBy(lot => lot.Purchase.purchaseDate).ToList();
            double volume = double.Parse(sellVolume);
            if (volume > lots.Sum(lot => lot.Left))
            {
                answer.error!.errorCode = -6;
                answer.error.errorMessage = $"{owner} {account} holds {lots.Sum(lot => lot.Left)} of {stockName}";
                return answer;
            }
            foreach (Lot lot in lots.TakeWhile(_ => volume > 0))
            {
                double taken = Math.Min(volume, lot.Left);
                lot.Left -= taken;
                volume -= taken;
                answer.stocks!.Add(Part(lot.Purchase, taken));
                store.Sales.Add(new UISoldStock { market = lot.Purchase.market, stockName = stockName, account = account, owner = owner, purchasePrice = lot.Purchase.purchasePrice, sellPrice = double.Parse(sellPrice), purchaseVolume = taken, sellVolume = taken, purchaseDate = lot.Purchase.purchaseDate, sellDate = ParseDate(sellDate) });
            }
            return answer;
        });

        app.MapGet("/AddDividend", (string? token, string market, string stockName, string dividend, string dividendDate, string account, string owner) =>
        {
            var answer = new UIDividend { Market = market, StockName = stockName, Account = account, Owner = owner };
            if (Refused(token, answer.Error!))
            {
                return answer;
            }
            if (!double.TryParse(dividend, out double amount) || amount <= 0)
            {
                answer.Error!.errorCode = -5;
                answer.Error.errorMessage = "The dividend must be a positive number";
                return answer;
            }
            if (!Held(owner, account).Any(lot => lot.Purchase.stockName == stockName))
            {
                answer.Error!.errorCode = -6;
                answer.Error.errorMessage = $"{owner} {account} does not hold {stockName}";
                return answer;
            }
            answer.Dividend = amount;
            answer.DividendDate = ParseDate(dividendDate);
            store.Dividends.Add(answer);
            return answer;
        });

        // Realised profit per ISO week, from the first sale's week to the current one.
        app.MapGet("/GetROR", (string? token) =>
        {
            var answer = new UIROR();
            if (Refused(token, answer.error!))
            {
                return answer;
            }
            for (DateTime week = WeekOf(store.Sales.Select(sale => sale.sellDate).Append(DateTime.Today).Min()); week <= DateTime.Today; week = week.AddDays(7))
            {
                double earning = store.Sales.Where(sale => WeekOf(sale.sellDate) == week).Sum(sale => (sale.sellPrice - sale.purchasePrice) * sale.sellVolume);
                answer.WeeklyEarnings.Add(new WeeklyEarningVal(ISOWeek.GetYear(week), ISOWeek.GetWeekOfYear(week), earning));
            }
            return answer;
        });

        app.MapGet("/ListTrans", (string? token, string reviewDate) =>
        {
            var answer = new UIStockTrans();
            if (Refused(token, answer.error!))
            {
                return answer;
            }
            DateTime since = ParseDate(reviewDate);
            answer.dividends = store.Dividends.Where(dividend => dividend.DividendDate >= since).OrderBy(dividend => dividend.DividendDate).ToList();
            answer.stocks = store.Lots.Select(lot => lot.Purchase).Where(purchase => purchase.purchaseDate >= since).OrderBy(purchase => purchase.purchaseDate).ToList();
            answer.soldStocks = store.Sales.Where(sale => sale.sellDate >= since).OrderBy(sale => sale.sellDate).ToList();
            return answer;
        });

        app.MapPost("/php/SendMailMessage.php", (Data2 mail) =>
        {
            if (mail.data == null)
            {
                return Results.BadRequest();
            }
            store.Outbox.Add(mail);
            Console.WriteLine($"Mail to {mail.data.username}: {mail.data.subject}: {mail.data.message}");
            return Results.Ok();
        });

        IEnumerable<Lot> Held(string owner, string account) => store.Lots.Where(lot => lot.Left > 0 && lot.Purchase.owner == owner && lot.Purchase.account == account);

        return app;
    }

    // A copy of the purchase with another volume.
    static UIStock Part(UIStock purchase, double volume) => new UIStock { market = purchase.market, stockName = purchase.stockName, purchasePrice = purchase.purchasePrice, purchaseVolume = volume, purchaseDate = purchase.purchaseDate, account = purchase.account, owner = purchase.owner };

    // The Monday that starts the day's ISO week.
    static DateTime WeekOf(DateTime day) => ISOWeek.ToDateTime(ISOWeek.GetYear(day), ISOWeek.GetWeekOfYear(day), DayOfWeek.Monday);

    // The date part before any space, as yyyy-MM-dd or in the current culture.
    static DateTime ParseDate(string text)
    {
        string date = text.Split(' ')[0];
        return DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day) ? day : DateTime.Parse(date, CultureInfo.CurrentCulture);
    }
}
