/*
 * xUnit tests for logging in. The right password replaces the login page with the AppShell and its
 * four tabs, while a wrong or missing password leaves the LoginPage and shows one error alert.
 */
using MyStock.Pages;
using MyStock.Shells;
using Xunit;

namespace MyStock.Tests;

public class LoginTests
{
    [Fact]
    public void RightPassword_SwapsToTheAppShell()
    {
        using var session = new Session().LogIn();

        var shell = Assert.IsType<AppShell>(session.Host.Window.Page);
        Assert.Equal(new[] { "Buy", "Sell", "Dividend", "Report" }, shell.CurrentItem.Items.Select(tab => tab.Title));
        Assert.Equal("Alex_app", ((App)Application.Current!).LoginName());
    }

    [Theory]
    [InlineData("wrong")]
    [InlineData(null)]
    public void WrongOrEmptyPassword_IsRefused(string? password)
    {
        using var session = new Session().LogIn(password);

        Assert.Equal(new[] { "Error: Wrong Password" }, session.Host.Alerts);
        Assert.IsType<LoginPage>(session.Host.Page);
    }
}
