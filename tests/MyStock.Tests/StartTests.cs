using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using MyStock.Shells;
using Xunit;

// The app is one static Application, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyStock.Tests;

public class StartTests
{
    [Fact]
    public void CreateMauiApp_OpensOnTheLoginShell()
    {
        var app = (App)MyStock.MauiProgram.CreateMauiApp().Services.GetRequiredService<IApplication>();

        Assert.IsType<LoginShell>(app.MainPage);
    }
}
