// Stand-in for the MAUI platform host, which cannot run here: the start of MyStock on this machine.
// It prints the page, then reads commands from standard input until it ends (see README).
using StockPriceTools.Model;

StockTools.URL_Prefix = Environment.GetEnvironmentVariable("STOCKTOOLS_URL") ?? "http://127.0.0.1:5080/";
var host = new MauiHost.Host(Console.Out);
string? line;
while ((line = Console.ReadLine()) != null)
{
    host.Command(line);
}
