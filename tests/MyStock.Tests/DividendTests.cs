/*
 * xUnit tests for the Dividend tab. Each test buys ABC for Joint NonReg first, so a dividend on it
 * is accepted, then types the form through host commands and checks the last alert and the stored
 * dividends.
 */
using Xunit;

namespace MyStock.Tests;

public class DividendTests
{
    [Fact]
    public void Save_RecordsTheDividend()
    {
        using var session = new Session().LogIn().Buy("NonReg", "Joint", "ABC", "12.5", "100");

        // Open the tab, type the name into 6 and the amount into 8, set date picker 10, then tap
        // Save at 11.
        foreach (string command in new[] { "tab Dividend", "6 ABC", "8 3.25", "10 " + DateTime.Today.ToString("yyyy-MM-dd"), "11" })
        {
            session.Host.Command(command);
        }

        Assert.Equal("Success: Dividend of $3.25 for ABC on " + DateTime.Today.ToString("d"), session.Host.Alerts[^1]);
        // After a success, the name and amount entries are cleared, as AddDividend does.
        Assert.Equal(("", ""), (session.Control<Entry>(6).Text, session.Control<Entry>(8).Text));
        var dividend = Assert.Single(session.Store.Dividends);
        Assert.Equal(("Joint", "NonReg", "TSE", "ABC", 3.25, DateTime.Today), (dividend.Owner, dividend.Account, dividend.Market, dividend.StockName, dividend.Dividend, dividend.DividendDate));
    }

    [Theory]
    [InlineData("", "Error: Stock Name required")]
    [InlineData("XYZ", "Error: Joint NonReg does not hold XYZ")]
    public void MissingOrNotHeldStock_IsRefused(string name, string alert)
    {
        using var session = new Session().LogIn().Buy("NonReg", "Joint", "ABC", "12.5", "100");

        foreach (string command in new[] { "tab Dividend", "6 " + name, "8 3.25", "11" })
        {
            session.Host.Command(command);
        }

        Assert.Equal(alert, session.Host.Alerts[^1]);
        Assert.Empty(session.Store.Dividends);
    }
}
