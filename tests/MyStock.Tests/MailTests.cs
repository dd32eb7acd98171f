using StockPriceTools.Model;
using Xunit;

namespace MyStock.Tests;

/// <summary>
/// Sends one mail through StockTools.SendEmail to the stub's mail-script route, which keeps each
/// post in its Outbox. The test checks that the recipient, subject and message arrive unchanged.
/// </summary>
public class MailTests
{
    [Fact]
    public void SendEmail_PostsTheMessageToTheMailScript()
    {
        using var session = new Session();
        StockTools.MAIL_URL = StockTools.URL_Prefix + "php/SendMailMessage.php";

        StockTools.SendEmail("pat@example.com", "Sold ABC", "50 shares", false);

        var mail = Assert.Single(session.Store.Outbox).data;
        Assert.Equal(("pat@example.com", "Sold ABC", "50 shares"), (mail.username, mail.subject, mail.message));
    }
}
