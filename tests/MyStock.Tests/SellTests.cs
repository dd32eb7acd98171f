using Xunit;

namespace MyStock.Tests;

/// <summary>
/// xUnit tests for the Sell tab: the pickers it fills from held stock, the checks made before
/// selling, and how a sale uses the lots.
/// </summary>
public class SellTests
{
    [Fact]
    public void Save_SellsPartOfTheLot()
    {
        using var session = new Session().LogIn().Buy("NonReg", "Joint", "ABC", "12.5", "100").Buy("NonReg", "Joint", "AAA", "2", "20");

        session.Host.Command("tab Sell");
        Assert.Equal(("NonReg", "Joint"), (session.Control<Picker>(2).SelectedItem, session.Control<Picker>(4).SelectedItem));
        // The stock picker lists the names that Joint NonReg still holds, in order.
        Assert.Equal(new[] { "AAA", "ABC" }, session.Control<Picker>(6).Items);
        session.Host.Command("6 ABC");
        // Volume entry 12 shows the 100 held. Price entry 8 shows 13.75, the service's advice of
        // 12.5 × 1.1.
        Assert.Equal(("100", "13.75"), (session.Control<Entry>(12).Text, session.Control<Entry>(8).Text));
        session.Host.Command("10 15");
        session.Host.Command("15");
        // Button 15 shows the request details, still with the full 100 as the volume.
        Assert.StartsWith("Sell Details: " + StockPriceTools.Model.StockTools.URL_Prefix + "SellStock&market=TSE&stockName=ABC&sellPrice=15&sellVolume=100&", session.Host.Alerts[^1]);
        session.Host.Command("12 50");
        session.Host.Command("16");

        // Selling 50 at 15 after buying at 12.5 earns (15 − 12.5) × 50 = 125, and 50 of the lot
        // remain.
        Assert.Equal("Success: Sold 50 shares of ABC for $15 on " + DateTime.Now.ToString("d") + " earned $125", session.Host.Alerts[^1]);
        Assert.Equal(50, session.Store.Lots.Single(lot => lot.Purchase.stockName == "ABC").Left);
    }

    [Theory]
    [InlineData("", "10", 0, "Error: A Stock sell price must be entered")]
    [InlineData("15", "0", 0, "Error: A Stock sell volume must be entered")]
    [InlineData("abc", "10", 0, "Error: A Stock sell price must be entered")]
    [InlineData("15", "ten", 0, "Error: A Stock sell volume must be entered")]
    [InlineData("15", "10", -2, "Error: A sell date must be current")]
    [InlineData("15", "500", 0, "Error: saving ABC: Joint NonReg holds 100 of ABC")]
    public void ChecksAndRefusals_ShowAsErrors(string price, string volume, int years, string alert)
    {
        using var session = new Session().LogIn().Buy("NonReg", "Joint", "ABC", "12.5", "100");

        foreach (string command in new[] { "tab Sell", "10 " + price, "12 " + volume, "14 " + DateTime.Today.AddYears(years).ToString("yyyy-MM-dd"), "16" })
        {
            session.Host.Command(command);
        }

        Assert.Equal(alert, session.Host.Alerts[^1]);
        Assert.Equal(100, session.Store.Lots.Single().Left);
    }

    [Fact]
    public void Save_SpanningTwoLots_ReportsTheWholeSale()
    {
        // Both lots carry the same date, and the service's stable ordering sells the first one
        // first. 100 at (15 − 10) plus 50 at (15 − 12) gives 500 + 150 = 650, leaving 0 and 50.
        using var session = new Session().LogIn().Buy("NonReg", "Joint", "ABC", "10", "100").Buy("NonReg", "Joint", "ABC", "12", "100");

        foreach (string command in new[] { "tab Sell", "10 15", "12 150", "16" })
        {
            session.Host.Command(command);
        }

        Assert.Equal("Success: Sold 150 shares of ABC for $15 on " + DateTime.Now.ToString("d") + " earned $650", session.Host.Alerts[^1]);
        Assert.Equal(new[] { 0.0, 50 }, session.Store.Lots.Select(lot => lot.Left));
    }

    [Fact]
    public void Save_SendsTheDateWhateverTheCulture()
    {
        using var session = new Session("sk-SK").LogIn().Buy("NonReg", "Joint", "ABC", "12", "100");

        foreach (string command in new[] { "tab Sell", "10 15", "12 50", "16" })
        {
            session.Host.Command(command);
        }

        // Under sk-SK the sale date must still arrive as today.
        Assert.Equal(DateTime.Today, Assert.Single(session.Store.Sales).sellDate);
    }

    [Fact]
    public void PatTfsa_ListsPatsTfsaStock()
    {
        using var session = new Session().LogIn().Buy("TFSA", "Pat", "XYZ", "3.25", "40");

        // Picking owner Pat at 4 and account TFSA at 2 lists only Pat's TFSA stock and its 40
        // shares.
        foreach (string command in new[] { "tab Sell", "4 Pat", "2 TFSA" })
        {
            session.Host.Command(command);
        }

        Assert.Equal(new[] { "XYZ" }, session.Control<Picker>(6).Items);
        Assert.Equal("40", session.Control<Entry>(12).Text);
    }
}
