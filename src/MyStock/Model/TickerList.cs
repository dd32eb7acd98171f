/*
 * Models a set of stock positions: TickerItem holds market, symbol, volume, advice, account and
 * owner, and TickerList keeps these beside a separate string list that nothing here keeps in step.
 */
using System;
using System.Collections.Generic;

namespace MyStock.Model
{
    public class TickerList
    {
        public List<TickerItem> tickerItems { get; set; }
        public List<string> tickers { get; set; }

        public TickerList()
        {
            tickerItems = new List<TickerItem>();
            tickers = new List<string>();
        }
    }

    public class TickerItem
    {
        public string? market { get; set; }
        public string? tickerSymbol { get; set; }
        public double volume { get; set; }
        public double advice { get; set; }
        public string? account { get; set; }
        public string? owner { get; set; }

        /// <summary>
        /// Strings start empty rather than null, and volume and advice start at zero.
        /// </summary>
        public TickerItem()
        {
            market = String.Empty;
            account = String.Empty;
            owner = String.Empty;
            tickerSymbol = String.Empty;
            volume = 0.0;
            advice = 0.0;
        }
    }
}
