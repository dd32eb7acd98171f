/*
 * Starts the app on a login shell and builds the main application shell up front. Login stores the
 * user name and switches to that shell. LoginName returns the stored name, which is empty before
 * login.
 */
using StockPriceTools.Model;
using Microsoft.Extensions.DependencyInjection;
using MyStock.Pages;
using MyStock.Shells;

namespace MyStock;

public partial class App : Application
{
    MyStock.Shells.AppShell appShell;
    string userName = "";

    public App()
    {
        InitializeComponent();

        appShell = new MyStock.Shells.AppShell();
        MainPage = new MyStock.Shells.LoginShell();
    }

    public void Login(string _userName)
    {
        userName = _userName;
        MainPage = appShell;
    }

    public string LoginName()
    {
        return userName;
    }
}
