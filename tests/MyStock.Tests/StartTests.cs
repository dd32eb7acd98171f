using MauiHost;
using MyStock.Pages;
using Xunit;

// The app is one static Application, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyStock.Tests;

public class StartTests
{
    [Fact]
    public void Start_ShowsTheLoginPageWithItsUsers()
    {
        var host = new Host(TextWriter.Null);

        Assert.IsType<LoginPage>(host.Page);
        Assert.Equal(new[] { "Alex", "Sam" }, host.Controls.OfType<Picker>().Single().Items);
    }
}
