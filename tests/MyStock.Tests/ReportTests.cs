/*
 * xUnit tests for the Report tab. Purchases, sales and dividends are sent straight to the service
 * with Session.Call, then the tab is opened and the earnings entry and the dividend labels are
 * compared with the expected text.
 */
using Xunit;

namespace MyStock.Tests;

public class ReportTests
{
    /// <summary>
    /// For example, Day(-5) is the date five days ago as yyyy-MM-dd.
    /// </summary>
    static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

    /// <summary>
    /// Posts a dividend on ABC for Joint NonReg without the UI and returns the session, so calls
    /// can be chained.
    /// </summary>
    static Session Dividend(Session session, double amount, int days) =>
        session.Call("AddDividend", $"market=TSE&stockName=ABC&dividend={amount}&dividendDate={Day(days)}&account=NonReg&owner=Joint");

    // Earnings, then each dividend's "market name $amount" and its date.
    static IEnumerable<string?> Shown(Session session) =>
        new[] { session.Control<Entry>(2).Text }.Concat(Enumerable.Range(4, 6).Select(n => session.Control<Label>(n).Text));

    /// <summary>
    /// The "f" format is the current culture's long date with short time, which matches how the
    /// page shows dates.
    /// </summary>
    static string[] Line(double amount, int days) => [$"TSE ABC ${amount}", DateTime.Today.AddDays(days).ToString("f")];

    [Fact]
    public void Report_ShowsThisWeeksEarningsAndTheLatestDividends()
    {
        using var session = new Session().LogIn()
            .Call("AddOwnedStock", $"market=TSE&stockName=ABC&purchasePrice=12.5&purchaseVolume=100&purchaseDate={Day(0)}&account=NonReg&owner=Joint")
            .Call("SellStock", $"market=TSE&stockName=ABC&sellPrice=15&sellVolume=50&sellDate={Day(0)}&account=NonReg&owner=Joint");
        foreach ((double amount, int days) in new[] { (1.5, -20), (2.25, -15), (3, -10), (4.75, -5) })
        {
            Dividend(session, amount, days);
        }

        session.Host.Command("tab Report");

        // 50 shares sold at 15 after buying at 12.5 earn (15 − 12.5) × 50 = 125. Only the three
        // latest dividends are expected, so the one from 20 days ago is left out.
        Assert.Equal(["$125", .. Line(2.25, -15), .. Line(3, -10), .. Line(4.75, -5)], Shown(session));
        Assert.DoesNotContain(session.Host.Controls, control => control is Label { Text: "Loading ..." });
        Assert.Empty(session.Host.Alerts);
    }

    [Fact]
    public void Report_BeforeAnySale_ShowsNoEarnings()
    {
        using var session = new Session().LogIn();

        session.Host.Command("tab Report");

        // With no sales, this week's earnings are 0.
        Assert.Equal("$0", session.Control<Entry>(2).Text);
        Assert.Empty(session.Host.Alerts);
    }

    [Fact]
    public void Refresh_ShowsANewDividend()
    {
        using var session = new Session().LogIn()
            .Call("AddOwnedStock", $"market=TSE&stockName=ABC&purchasePrice=12.5&purchaseVolume=100&purchaseDate={Day(-40)}&account=NonReg&owner=Joint");
        Dividend(session, 1.5, -5).Host.Command("tab Report");

        // Tapping control 10 reloads the page, so the new dividend appears. The last two labels
        // stay empty because only two dividends exist.
        Dividend(session, 2.25, 0).Host.Command("10");

        Assert.Equal(["$0", .. Line(1.5, -5), .. Line(2.25, 0), "", ""], Shown(session));
    }
}
