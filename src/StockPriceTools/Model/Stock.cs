/*
 * Models a stock as a name plus a list of daily trading entries. Each entry holds a day's low,
 * high, open and close prices, its volume and its dividend. Constructors leave the name empty and
 * the list empty but non-null, so callers can add entries at once.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

namespace StockPriceTools.Model
{
    public class StockToolsTradingEntry
    {
        public DateTime tradingDate;
        public double lowPrice;
        public double highPrice;
        public double openPrice;
        public double closePrice;
        public double volume;
        public double dividend;

        public StockToolsTradingEntry()
        {
            // new DateTime() is DateTime.MinValue, so an entry whose date is never set sorts
            // before any real trading day.
            tradingDate = new DateTime();
        }
    }

    /// <summary>
    /// Class that represents a stock with its daily trading price movements
    /// </summary>
    public class Stock
    {
        public string stockName;
        public List<StockToolsTradingEntry> daily;

        public Stock()
        {
            stockName = "";
            daily = new List<StockToolsTradingEntry>();
        }
    }
}
