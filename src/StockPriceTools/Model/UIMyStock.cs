/*
 * Defines the data objects passed between the app and the stock service: holdings, sales,
 * dividends, price history, rates of return, login details, and daily buy and sell advice. Most
 * reply wrappers pair a UIErrorCode with one or more lists, and their default constructors create
 * both. A fresh reply therefore has error code 0 and empty lists rather than nulls. Entry classes
 * have constructors that copy each argument into one property, and the daily advice entries also
 * get a fresh GUID Id.
 */
using System;
using System.Collections.Generic;

namespace StockPriceTools.Model
{
    /// <summary>
    /// errorCode 0 with an empty message is the no-error state. GetToken writes -9 for a failed
    /// HTTP status and -8 for an exception.
    /// </summary>
    public class UIErrorCode
    {
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
        public UIErrorCode()
        {
            errorCode = 0;
            errorMessage = "";
        }
    }

    public class UIMyStock
    {
        public UIErrorCode? error { get; set; }
        public List<UIStock>? stocks { get; set; }

        public UIMyStock()
        {
            error = new UIErrorCode();
            stocks = new List<UIStock>();
        }

        /// <summary>
        /// Builds a reply that carries only an error code, with an empty message and an empty stock
        /// list.
        /// </summary>
        public UIMyStock(int errorCode)
        {
            error = new UIErrorCode();
            error.errorCode = errorCode;
            stocks = new List<UIStock>();
        }
    }

    /// <summary>
    /// One point in a weekly earnings series, keyed by year and week number. The constructor sets
    /// all three values.
    /// </summary>
    public class WeeklyEarningVal
    {
        public int Year { get; set; }
        public int Weeknum { get; set; }
        public double Earning { get; set; }

        public WeeklyEarningVal(int year, int weeknum, double earning)
        {
            Year = year;
            Weeknum = weeknum;
            Earning = earning;
        }
    }
    /// <summary>
    /// Collects rate-of-return and earnings results, plus current, available and withdrawn amounts
    /// for each account group. The constructor zeroes every amount and creates all three lists, so
    /// an unfilled reply reads as zeros rather than nulls.
    /// </summary>
    public class UIROR
    {
        public UIErrorCode? error { get; set; }
        public List<ROREntry> Entries { get; set; }
        public List<EarningEntry> Earnings { get; set; }
        public double NonRegCurrValue {  get; set; }

        public double NonRegAvailable { get; set; }
        public double NonRegWithdrawn { get; set; }

        public double USDNonRegCurrValue { get; set; }
        public double USDNonRegAvailable { get; set; }
        public double USDNonRegWithdrawn { get; set; }

        public double TFSACurrValue { get; set; }

        public double TFSASeldenorAvailable { get; set; }
        public double TFSASeldenorWithdrawn { get; set; }

        public double TFSATallanoAvailable { get; set; }
        public double TFSATallanoWithdrawn { get; set; }
        public List<WeeklyEarningVal> WeeklyEarnings { get; set; }


        public UIROR()
        {
            error = new UIErrorCode();
            NonRegCurrValue = 0.0;
            USDNonRegCurrValue = 0.0;
            TFSACurrValue = 0.0;
            Entries = new List<ROREntry>();
            Earnings = new List<EarningEntry>();
            TFSATallanoAvailable = 0.0;
            TFSATallanoWithdrawn = 0.0;
            TFSASeldenorAvailable = 0.0;
            TFSASeldenorWithdrawn = 0.0;
            NonRegAvailable = 0.0;
            NonRegWithdrawn = 0.0;
            USDNonRegAvailable = 0.0;
            USDNonRegWithdrawn = 0.0;
            WeeklyEarnings = new List<WeeklyEarningVal>();
        }

    }

    /// <summary>
    /// One return figure for an account, flagged as realized or not and as year-to-date or not. The
    /// overloads differ only in whether ROR is given, and it defaults to 0.0.
    /// </summary>
    public class ROREntry
    {
        public string Account { get; set; }
        public bool BRealized { get; set; }
        public bool BYTD { get; set; }
        public double ROR { get; set; }

        public ROREntry()
        {
            Account = "";
            BRealized = false;
            BYTD = false;
            ROR = 0.0;
        }

        public ROREntry(string _account, bool _bRealized, bool _bYTD)
        {
            Account = _account;
            BRealized = _bRealized;
            BYTD = _bYTD;
            ROR = 0.0;
        }

        public ROREntry(string _account, bool _bRealized, bool _bYTD, double _ror)
        {
            Account = _account;
            BRealized = _bRealized;
            BYTD = _bYTD;
            ROR = _ror;
        }
    }

    /// <summary>
    /// Mirrors ROREntry for earnings, with a one-year flag in place of the year-to-date flag.
    /// Earning defaults to 0.0 when it is not passed.
    /// </summary>
    public class EarningEntry
    {
        public string Account { get; set; }
        public bool BRealized { get; set; }
        public bool BOneYear { get; set; }
        public double Earning { get; set; }

        public EarningEntry()
        {
            Account = "";
            BRealized = false;
            BOneYear = false;
            Earning = 0.0;
        }

        public EarningEntry(string _account, bool _BRealized, bool _bOneYear)
        {
            Account = _account;
            BRealized = _BRealized;
            BOneYear = _bOneYear;
            Earning = 0.0;
        }

        public EarningEntry(string _account, bool _BRealized, bool _bOneYear, double _earning)
        {
            Account = _account;
            BRealized = _BRealized;
            BOneYear = _bOneYear;
            Earning = _earning;
        }
    }

    /// <summary>
    /// Reply to an alert request. bAlertSent starts false, so only a reply that sets it reports a
    /// sent alert.
    /// </summary>
    public class UIStockAlert
    {
        public UIErrorCode? error { get; set; }
        public bool        bAlertSent { get; set; }

        public UIStockAlert()
        {
            error = new UIErrorCode();
            bAlertSent = false;
        }
    }

    /// <summary>
    /// Wraps a price history list together with an error. The constructor creates both.
    /// </summary>
    public class UIStockPrices
    {
        public UIErrorCode? error { get; set; }
        public List<StockPrices>? stockPrices { get; set; }

        public UIStockPrices()
        {
            stockPrices = new List<StockPrices>();
            error = new UIErrorCode();
        }
    }

    /// <summary>
    /// Has the same fields as StockToolsTradingEntry. tradingDate starts as DateTime.MinValue, and
    /// the prices, volume and dividend start at 0.
    /// </summary>
    public class StockPrices
    {
        public DateTime tradingDate;
        public double lowPrice;
        public double highPrice;
        public double openPrice;
        public double closePrice;
        public double volume;
        public double dividend;

        public StockPrices()
        {
            tradingDate = new DateTime();
        }
    }

    /// <summary>
    /// Carries login details in both directions. GetToken fills userName, password and
    /// twoFactorAuthentication, sends the object encrypted, and reads the service's reply back into
    /// this same type.
    /// </summary>
    public class UILoginData
    {
        public UIErrorCode? error { get; set; }
        public string userName { get; set; }
        public string password { get; set; }
        public string toAddress { get; set; }
        public string validationCode { get; set; }
        /// <summary>
        /// Neither constructor sets token, so it stays null until a reply fills it. The errorCode
        /// overload also leaves toAddress null.
        /// </summary>
        public string token { get; set; }
        public string twoFactorAuthentication { get; set; } // if its N i don't need to do 2fa,  if its blank there is no email address
        public bool bloggedIn { get; set; }

        public UILoginData()
        {
            error = new UIErrorCode();                    
            userName = string.Empty;
            password = string.Empty;
            toAddress = string.Empty;
            validationCode = string.Empty;
            twoFactorAuthentication = string.Empty;
            bloggedIn = false;
        }

        /// <summary>
        /// Builds a failed login result with the given code, empty strings and bloggedIn false.
        /// </summary>
        public UILoginData(int errorCode)
        {
            error = new UIErrorCode();
            error.errorCode = errorCode;
            userName = string.Empty; ;
            password = string.Empty; ;
            validationCode = string.Empty; ;
            twoFactorAuthentication = string.Empty;
            bloggedIn = false;
        }
    }

    /// <summary>
    /// Groups held stocks, sold stocks and dividends in one reply. Each list starts empty, with a
    /// no-error code.
    /// </summary>
    public class UIStockTrans
    {
        public UIErrorCode? error { get; set; }
        public List<UIStock>? stocks { get; set; }
        public List<UISoldStock>? soldStocks { get; set; }
        public List<UIDividend>? dividends{ get; set; }

        public UIStockTrans()
        {
            error = new UIErrorCode();
            stocks = new List<UIStock>();
            soldStocks = new List<UISoldStock>();
            dividends= new List<UIDividend>();
        }

    }

    /// <summary>
    /// One holding. purchaseDate defaults to the local time when the object is created, and
    /// sellAdvice is left at 0.
    /// </summary>
    public class UIStock
    {
        public string market { get; set; }
        public string stockName { get; set; }
        public double sellAdvice { get; set; }
        public double purchasePrice { get; set; }
        public double purchaseVolume { get; set; }
        public DateTime purchaseDate { get; set; }
        public string account { get; set; }
        public string owner { get; set; }

        public UIStock()
        {
            stockName = "";
            market= string.Empty;
            purchasePrice = 0.0;
            purchaseVolume = 0.0;
            purchaseDate = DateTime.Now;
            account = "";
            owner = "";
        }

    }

    /// <summary>
    /// One sale, with purchase and sale price, volume and date side by side. The constructor does
    /// not set account and owner, so they stay null.
    /// </summary>
    public class UISoldStock
    {
        public UIErrorCode? error { get; set; }
        public string market { get; set; }
        public string stockName { get; set; }
        public string account { get; set; }
        public string owner { get; set; }
        public double purchasePrice { get; set; }
        public double sellPrice { get; set; }
        public double purchaseVolume { get; set; }
        public double sellVolume { get; set; }
        public DateTime purchaseDate { get; set; }
        public DateTime sellDate { get; set; }

        public UISoldStock()
        {
            error = new UIErrorCode();
            market = string.Empty;
            stockName = "";
            purchasePrice = 0.0;
            sellPrice = 0.0;
            purchaseVolume = 0.0;
            sellVolume = 0.0;
            purchaseDate = DateTime.Now;
            sellDate = DateTime.Now;
        }
    }

    /// <summary>
    /// One dividend payment. Account and Owner stay null until set, and DividendDate defaults to
    /// the creation time.
    /// </summary>
    public class UIDividend
    {
        public string Market { get; set; }
        public string Account { get; set; }
        public string Owner { get; set; }
        public string StockName { get; set; }
        public DateTime DividendDate { get; set; }
        public double Dividend { get; set; }
        public UIErrorCode? Error { get; set; }

        public UIDividend()
        {
            Market = string.Empty;
            StockName = string.Empty;
            Dividend = 0.0;
            DividendDate = DateTime.Now;
            Error = new UIErrorCode();
        }

    }

    /// <summary>
    /// The Buys list holds TodaysBuys entries, not instances of the Buys class declared below.
    /// </summary>
    public class UITodaysBuys
    {
        public UIErrorCode? error { get; set; }
        public List<TodaysBuys>? Buys { get; set; }

        public UITodaysBuys()
        {
            error = new UIErrorCode();
            Buys = new List<TodaysBuys>();
        }
    }
    /// <summary>
    /// Price targets and yield for one ticker in an account. The constructor takes the sell target
    /// before the low target.
    /// </summary>
    public class Buys
    {
        public string  account { get; set; }
        public string tickerSymbol { get; set; }
        public double sellTarget { get; set; }
        public double lowTarget { get; set; }
        public double yield { get; set; }

        public Buys(string saccount, string sticker, double dtarget, double dlowTarget, double dyield)
        {
            account = saccount;
            tickerSymbol = sticker;
            lowTarget = dlowTarget;
            sellTarget = dtarget;
            yield = dyield;
        }
    }
    /// <summary>
    /// One day's buy advice for a ticker. Each instance gets a new GUID Id, so two entries built
    /// from the same arguments stay distinct.
    /// </summary>
    public class TodaysBuys
    {
        public string Id { get; set; }
        public string Account { get; set; }
        public string TickerSymbol { get; set; }
        public string Market { get; set; }
        public double Price { get; set; }
        public double Volume { get; set; }
        public double Yield { get; set; }
        public double SellTarget { get; set; }
        public double Outlook { get; set; }
        public double YesterdayHigh { get; set; }
        public DateTime BuyDate { get; set; }
        public DateTime AdviceDate { get; set; }
        public string BuyAdvice { get; set; }

        /// <summary>
        /// Arguments map by meaning, not by order: dhighPrice fills YesterdayHigh, adate fills
        /// AdviceDate and dtarget fills SellTarget. Outlook always starts at 0.0.
        /// </summary>
        public TodaysBuys(string sticker, string smarket, double dprice, double dvolume, DateTime dbuyDate, double dtarget, string saccount, double dhighPrice, string sbuyAdvice, DateTime adate, double dyield)
        {
            Id = Guid.NewGuid().ToString();
            Market = smarket;
            Account = saccount;
            TickerSymbol = sticker;
            Price = dprice;
            Volume = dvolume;
            SellTarget = dtarget;
            Yield = dyield;

            BuyDate = dbuyDate;
            AdviceDate= adate;
            BuyAdvice = sbuyAdvice;
            YesterdayHigh = dhighPrice;
            Outlook = 0.0;
        }
    }

    /// <summary>
    /// Wraps the day's sell advice list together with an error. Both start empty.
    /// </summary>
    public class UITodaysSells
    {
        public UIErrorCode? error { get; set; }
        public List<TodaysSells>? sells { get; set; }
        public UITodaysSells()
        {
            error = new UIErrorCode();
            sells = new List<TodaysSells>();
        }

    }

    /// <summary>
    /// One day's sell advice for a held position, with its buy price and date, sell target,
    /// yesterday's high and yield. Id is a fresh GUID for each instance.
    /// </summary>
    public class TodaysSells 
    {
        public string Id { get; set; }
        public string Account { get; set; }
        public string Owner { get; set; }
        public string Market { get; set; }
        public string Ticker { get; set; }
        public double BuyPrice { get; set; }
        public DateTime BuyDate { get; set; }
        public DateTime AdviceDate { get; set; }
        public double Volume { get; set; }
        public double SellTarget { get; set; }
        public double YesterdayHigh { get; set; }
        public double Yield { get; set; }
        public string SellAdvice { get; set; }
        public int SellHeaderDays { get; set; }

        /// <summary>
        /// dprice becomes BuyPrice and dyesterdayHigh becomes YesterdayHigh. iSellHeaderDays is
        /// stored as given, with no range check.
        /// </summary>
        public TodaysSells(string sticker, string sMarket, double dprice, double dvolume, DateTime dBuyDate, double dtarget, string saccount, string sowner, double dyesterdayHigh, string ssellAdvice, DateTime adate, int iSellHeaderDays, double dyield)
        {
            Id = Guid.NewGuid().ToString();
            Ticker = sticker;
            Market = sMarket;
            BuyPrice = dprice;
            Volume = dvolume;
            BuyDate = dBuyDate;

            SellTarget = dtarget;
            Account = saccount;
            Owner = sowner;
            YesterdayHigh = dyesterdayHigh;
            AdviceDate = adate;
            SellAdvice = ssellAdvice;
            SellHeaderDays = iSellHeaderDays;
            Yield = dyield;
        }
    }
}
