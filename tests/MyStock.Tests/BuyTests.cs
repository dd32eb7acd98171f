/*
 * xUnit tests that drive the Buy tab through the text host. Each test logs in a Session, fills and
 * saves the form with Session.Buy(account, owner, name, price, volume), and checks the alerts
 * shown and the lots that the stock service stub stored.
 */
using Xunit;

namespace MyStock.Tests;

public class BuyTests
{
    [Fact]
    public void Save_RecordsThePurchase()
    {
        using var session = new Session().LogIn();
        // Control 13 is the date picker, so this sets the purchase date to 2026-03-05 before Buy
        // fills in the rest.
        session.Host.Command("13 2026-03-05");

        session.Buy("NonReg", "Joint", "ABC", "12.5", "100");

        Assert.Equal(new[] { "Success: Bought 100 shares of ABC for $12.5 on " + new DateTime(2026, 3, 5).ToString("d") }, session.Host.Alerts);
        // After a successful save, the entries numbered 6, 8 and 10 are expected to be empty.
        Assert.All(new[] { 6, 8, 10 }, n => Assert.Equal("", ((Entry)session.Host.Controls[n - 1]).Text));
        var lot = Assert.Single(session.Store.Lots).Purchase;
        // The NonReg account is expected to be sent with market TSE.
        Assert.Equal(("TSE", "ABC", 12.5, 100.0, new DateTime(2026, 3, 5), "NonReg", "Joint"),
            (lot.market, lot.stockName, lot.purchasePrice, lot.purchaseVolume, lot.purchaseDate, lot.account, lot.owner));
    }

    [Fact]
    public void Save_SendsTheDateWhateverTheCulture()
    {
        // Under sk-SK the short date is not yyyy-MM-dd. The stored date must still be 15 March.
        using var session = new Session("sk-SK").LogIn();
        session.Host.Command("13 2026-03-15");

        session.Buy("NonReg", "Joint", "ABC", "12", "100");

        Assert.Equal(new DateTime(2026, 3, 15), Assert.Single(session.Store.Lots).Purchase.purchaseDate);
    }

    [Fact]
    public void JointTfsa_IsWarnedAndRefused()
    {
        using var session = new Session().LogIn();

        session.Buy("TFSA", "Joint", "ABC", "12.5", "100");

        // A joint TFSA first gives a warning and then an error, and no lot is stored.
        Assert.Equal(new[] { "Warning: Joint does not have a TFSA", "Error: Joint Account does not have a TFSA" }, session.Host.Alerts);
        Assert.Empty(session.Store.Lots);
    }

    [Fact]
    public void PriceAboveVolume_NeedsTheSmallVolumeBox()
    {
        using var session = new Session().LogIn();

        // A price of 250 above a volume of 10 fails first. Checking box 11 and tapping button 14
        // then saves it.
        session.Buy("NonReg", "Joint", "ABC", "250", "10");
        session.Host.Command("11 true");
        session.Host.Command("14");

        Assert.Equal("Error: Check small Volume, when price is greater than Volume", session.Host.Alerts[0]);
        Assert.StartsWith("Success: Bought 10 shares of ABC for $250", session.Host.Alerts[1]);
        Assert.Single(session.Store.Lots);
    }

    [Theory]
    [InlineData("", "12.5", "Error: Stock Name required")]
    [InlineData("ABC", "-5", "Error: Price and volume must be positive numbers")]
    [InlineData("ABC", "", "Error: Price and Volume must be numbers")]
    public void MissingNameOrNegativePrice_IsRefused(string name, string price, string alert)
    {
        using var session = new Session().LogIn();

        session.Buy("NonReg", "Joint", name, price, "100");

        Assert.Equal(new[] { alert }, session.Host.Alerts);
        Assert.Empty(session.Store.Lots);
    }
}
