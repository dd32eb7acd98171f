// Stand-in for the stock web service that MyStock calls at StockTools.URL_Prefix.
// Start: dotnet run --project stubs/StockService -- --urls http://127.0.0.1:5080
StockService.Service.Create(args).Run();
