/*
 * Backs a page for selling stock holdings: it keeps the owner, account and stock picker lists and
 * the sell form fields as observable properties, and talks to the stock web API through GET
 * requests whose query strings carry an API key and a login token from StockTools.GetToken.
 * LoadValidStocks must run first; it fetches owned stocks for every owner and account pair and
 * caches their symbols in MyStocks. OnAccountChanged and OnOwnerChanged then refuse disallowed
 * pairs and fill StockList from that cache. OnStockNameChanged fetches the chosen stock's volume
 * and advice, and Sell validates the form, sends the sale and returns a UISoldStock whose error
 * fields report any failure.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using StockPriceTools.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace MyStock.ViewModels
{
    public partial class SellStockPageVM : ObservableObject
    {
        public bool bPageReady = false;
        public string currUserName = "";
        /// <summary>
        /// Scratch lists shared by every LoadMyStocks call: each response with error code 0 clears
        /// and refills them, so after LoadValidStocks they hold only the last pair that returned
        /// code 0.
        /// </summary>
        public Model.TickerList tickerList = new Model.TickerList();
        
        /// <summary>
        /// The [ObservableProperty] fields make the toolkit generate public properties (OwnerList,
        /// SelectedOwner and so on) that raise change notifications; code in this class assigns the
        /// properties, not the fields.
        /// </summary>
        [ObservableProperty]
        List<string> _ownerList = new List<string>();

        [ObservableProperty]
        string _selectedOwner = "";

        [ObservableProperty]
        List<string> _accountList = new List<string>();

        [ObservableProperty]
        string _selectedAccount = "";

        [ObservableProperty]
        List<string> _stockList = new List<string>();

        [ObservableProperty]
        string _selectedStock = "";

        /// <summary>
        /// Price and volume stay as the text typed into the form and are parsed only in Sell.
        /// </summary>
        [ObservableProperty]
        string _sellPrice = "";

        [ObservableProperty]
        string _sellAdvice = "";
        
        [ObservableProperty]
        string _sellVolume = "";

        [ObservableProperty]
        DateTime _sellDate = DateTime.Now;

        /// <summary>
        /// Cache of stock symbols per owner and account pair, filled by LoadValidStocks and
        /// searched by the change handlers; it starts empty, so a lookup before loading yields an
        /// empty StockList.
        /// </summary>
        public List<Model.ValidStocks> MyStocks;
        private App theApp;

        /// <summary>
        /// Fills the pickers from the option lists and preselects the NonReg account with the Joint
        /// owner, a pair the change handlers accept; StockList stays empty until a handler runs.
        /// </summary>
        public SellStockPageVM()
        {
            Model.ValidAccounts validAccounts = new Model.ValidAccounts();
            Model.ValidOwners validOwners = new Model.ValidOwners();

            MyStocks = new List<Model.ValidStocks>();

            AccountList = validAccounts.validAccounts;
            SelectedAccount = "NonReg";

            OwnerList = validOwners.validOwners;
            SelectedOwner = "Joint";

            SellDate = DateTime.Now;

            // Held so OnStockNameChanged can send the login name with its request.
            theApp = (App)Application.Current;
        }

        /// <summary>
        /// Rebuilds the cache from scratch with one blocking request per owner and account pair,
        /// one after another; for example, 3 owners and 4 accounts give 12 requests.
        /// </summary>
        public void LoadValidStocks()
        {
            MyStocks = new List<Model.ValidStocks>();

            // Caches each owner and account pair that the pickers offer.
            foreach (string owner in new Model.ValidOwners().validOwners)
            {
                foreach (string account in new Model.ValidAccounts().validAccounts)
                {
                    LoadMyStocks(owner, account);
                }
            }
        }

        /// <summary>
        /// Fetches the holdings for one owner and account and appends a ValidStocks entry with
        /// their symbols to MyStocks. Each async call is wrapped in Task.Run(...).Result, so the
        /// calling thread blocks until the token, response and body arrive. Request failures are
        /// swallowed by the inner catch and the entry is still added, empty, so the handlers find
        /// an entry for the pair. An exception from GetToken comes before both try blocks and
        /// reaches the caller.
        /// </summary>
        private void LoadMyStocks(string owner, string account)
        {
            Model.ValidStocks validStocks = new Model.ValidStocks(owner, account);
            UILoginData loginData = Task.Run(async () => await StockTools.GetToken()).Result;

            try
            {
                HttpClient _client = new HttpClient();

                string URLString = StockTools.URL_Prefix + "OwnedStock";
                URLString += "?secretKey=" + UITools.APISecretKey;
                URLString += "&token=" + loginData.token;
                URLString += "&bGetAll=" + "true";
                URLString += "&bGetSold=" + "false";
                URLString += "&stockName=X";
                URLString += "&owner=" + owner;
                URLString += "&account=" + account;

                // The URL has no format placeholders, so string.Format returns it unchanged; a
                // brace in an appended value would throw here, and the outer catch would then skip
                // the MyStocks entry.
                Uri uri = new Uri(string.Format(URLString, string.Empty));
                try
                {
                    HttpResponseMessage response = Task.Run(async () => await _client.GetAsync(uri)).Result;

                    if (response.IsSuccessStatusCode)
                    {

                        var content = Task.Run(() => response.Content.ReadAsStringAsync()).Result;

                        UIMyStock stocks = JsonConvert.DeserializeObject<UIMyStock>(content.ToString()) ?? new UIMyStock(-1);

                        // Any other error code leaves tickerList untouched and validStocks empty
                        // for this pair.
                        if (stocks.error.errorCode == 0)
                        {
                            // Clearing first keeps entries from the previous pair out of this
                            // pair's symbols.
                            tickerList.tickers.Clear();
                            tickerList.tickerItems.Clear();

                            // Each returned entry adds one item and one symbol, so a stock
                            // returned several times appears once per entry at this point.
                            foreach (UIStock currStock in stocks.stocks)
                            {
                                Model.TickerItem tickerItem = new Model.TickerItem();
                                tickerItem.market = currStock.market;
                                tickerItem.tickerSymbol = currStock.stockName;
                                tickerItem.volume = currStock.purchaseVolume;
                                tickerItem.advice = currStock.sellAdvice;
                                tickerList.tickerItems.Add(tickerItem);
                                tickerList.tickers.Add(currStock.stockName);
                            }

                            //Remove duplicate tickerItems
                            List<Model.TickerItem> lstTicker = tickerList.tickerItems.OrderBy(o => o.tickerSymbol).ToList(); ;
                            tickerList.tickerItems.RemoveAll(o => o.tickerSymbol != null);
                            tickerList.tickerItems = lstTicker;

                            // The backward pass compares each item with the one before it and
                            // relies on the sort above to put equal symbols side by side; i stops
                            // at 1, so a list of zero or one item is left as it is.
                            int i = tickerList.tickerItems.Count - 1;
                            //Yes, start with the highest index, and work backwards
                            while(i >0)                            
                            {
                                // Both symbol and market must match, so one symbol listed in two
                                // markets keeps both items.
                                if(tickerList.tickerItems[i].tickerSymbol == tickerList.tickerItems[i-1].tickerSymbol && tickerList.tickerItems[i].market == tickerList.tickerItems[i - 1].market)
                                {
                                    //skip to the bottom, and swap
                                    if(i < tickerList.tickerItems.Count - 1)
                                    { 
                                        tickerList.tickerItems[i] = tickerList.tickerItems[tickerList.tickerItems.Count - 1];
                                        tickerList.tickerItems[tickerList.tickerItems.Count - 1] = tickerList.tickerItems[i];
                                    }
                                    tickerList.tickerItems.RemoveAt(tickerList.tickerItems.Count-1);
                                    i--;
                                }
                                else
                                {
                                    i--;
                                }
                            }

                            // tickers gets a similar pass keyed on the symbol alone; only
                            // tickerItems feeds validStocks below.
                            tickerList.tickers.Sort();

                            i = tickerList.tickers.Count - 1;
                            while (i > 0)
                            {
                                if (tickerList.tickers[i] == tickerList.tickers[i - 1])
                                {
                                    //skip to the bottom, and swap
                                    if (i < tickerList.tickers.Count - 1)
                                    {
                                        tickerList.tickers[i] = tickerList.tickers[tickerList.tickers.Count - 1];
                                        tickerList.tickers[tickerList.tickers.Count - 1] = tickerList.tickers[i];
                                    }
                                    tickerList.tickers.RemoveAt(tickerList.tickers.Count - 1);
                                    i--;
                                }
                                else
                                {
                                    i--;
                                }
                            }

                            // The pass never writes to or removes tickerItems[0], so the first
                            // cached symbol, which the handlers select by default, is the first in
                            // sort order.
                            foreach (Model.TickerItem currItem in tickerList.tickerItems)
                            {
                                    validStocks.validStocks.Add(currItem.tickerSymbol);
                            }

                        }
                    }
                }
                catch { }
                MyStocks.Add(validStocks);
            }
            catch { }
        }

        /// <summary>
        /// Clears StockList first, so a refused pair leaves the stock picker empty. The three
        /// disallowed account and owner combinations return code -12 with a message; otherwise the
        /// UIErrorCode is returned untouched after StockList is filled from the cache. There is no
        /// await, so it completes synchronously, and because its name differs from the toolkit's
        /// generated OnSelectedAccountChanged hook it runs only when called.
        /// </summary>
        public async Task<UIErrorCode> OnAccountChanged()
        {
            StockList = new List<string>();
            //Validate that it is a legit combination
            UIErrorCode retVal = new UIErrorCode();
            if (SelectedAccount == "TFSA" && SelectedOwner == "Joint")
            {
                retVal.errorCode = -12;
                retVal.errorMessage = "Joint Account does not have a TFSA";
                return retVal;
            }

            // USD accounts are refused for the Joint owner and for the one other owner value
            // tested here.
            if (SelectedAccount == "USDNonReg")
            {
                if (SelectedOwner == "Joint" || SelectedOwner == "Tallano")
                {
                    retVal.errorCode = -12;
                    retVal.errorMessage = "Neither Joint nor Tallano Accounts have a USD";
                    return retVal;
                }
            }

            if (SelectedAccount == "NonReg" && SelectedOwner == "Tallano")
            {
                retVal.errorCode = -12;
                retVal.errorMessage = "Tallano does not have a Non-Registered Account";
                return retVal;
            }

            // Find matches on both account and owner; a pair missing from the cache, or a cache
            // not yet loaded, gives an empty list and leaves SelectedStock as an empty string.
            StockList = MyStocks?.Find(o => o.account == SelectedAccount && o.owner == SelectedOwner)?.validStocks
                                 ?? new List<string>();
            SelectedStock = StockList?.FirstOrDefault() ?? "";

            return retVal;
        }

        /// <summary>
        /// Runs the same checks and lookup as OnAccountChanged in the same order, so a change to
        /// either picker leaves StockList and SelectedStock in the same state for a given pair.
        /// </summary>
        public async Task<UIErrorCode> OnOwnerChanged()
        {
            UIErrorCode retVal = new UIErrorCode();
            StockList = new List<string>();
            //Validate that it is a legit combination
            if (SelectedAccount == "TFSA" && SelectedOwner == "Joint")
            {
                retVal.errorCode = -12;
                retVal.errorMessage = "Joint Account does not have a TFSA";
                return retVal;
            }

            if (SelectedAccount == "USDNonReg")
            {
                if (SelectedOwner == "Joint" || SelectedOwner == "Tallano")
                {
                    retVal.errorCode = -12;
                    retVal.errorMessage = "Neither Joint nor Tallano Accounts have a USD";
                    return retVal;
                }
            }

            if (SelectedAccount == "NonReg" && SelectedOwner == "Tallano")
            {
                retVal.errorCode = -12;
                retVal.errorMessage = "Tallano does not have a Non-Registered Account";
                return retVal;
            }

            StockList = MyStocks?.Find(o => o.account == SelectedAccount && o.owner == SelectedOwner)?.validStocks
                                 ?? new List<string>();
            SelectedStock = StockList?.FirstOrDefault() ?? "";

            return retVal;
        }

        /// <summary>
        /// Asks OwnedStock about the selected stock for the current owner and account and copies
        /// volume and advice into SellVolume and SellAdvice. The token is fetched before the
        /// empty-selection check, and an exception from GetToken is not caught here. Server errors
        /// pass through with their own code and message; a non-success status or a thrown exception
        /// gives -11.
        /// </summary>
        public async Task<UIErrorCode> OnStockNameChanged()
        {
            //Get Advice and Volume for stock
            UIErrorCode retVal = new UIErrorCode();
            UILoginData loginData = await StockTools.GetToken();
            
            if (SelectedStock == null || SelectedStock == "")
            {
                retVal.errorCode = -12;
                retVal.errorMessage = "A Stock must selected";
                return retVal;
            }
            
            HttpClient _client = new HttpClient();
            
            string URLString = StockTools.URL_Prefix + "OwnedStock";
            URLString += "?secretKey=" + UITools.APISecretKey;
            URLString += "&token=" + loginData.token;
            URLString += "&bGetAll=" + "true";
            URLString += "&bGetSold=" + "false";
            if (SelectedStock == null || SelectedStock == "")
            {
                URLString += "&stockName=" + "T";
            }
            else
            {
                // Only the stock name is escaped; userName, owner and account are appended as they
                // are.
                URLString += "&stockName=" + Uri.EscapeDataString(SelectedStock);
            }
            URLString += "&userName=" + theApp.LoginName();
            URLString += "&owner=" + SelectedOwner;
            URLString += "&account=" + SelectedAccount;

            Uri uri = new Uri(string.Format(URLString, string.Empty));
            try
            {
                HttpResponseMessage response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    UIMyStock stocks = JsonConvert.DeserializeObject<UIMyStock>(content) ?? new UIMyStock();

                    if (stocks.error.errorCode == 0)
                    {
                        // Every entry whose name equals SelectedStock overwrites the two fields,
                        // so with several lots the last one wins and volumes are not added; with
                        // no match the fields keep their earlier values.
                        foreach (UIStock currStock in stocks.stocks)
                        {                                
                            if (currStock.stockName ==  SelectedStock)
                            {
                                SellVolume = currStock.purchaseVolume.ToString();
                                SellAdvice =currStock.sellAdvice.ToString();
                            }                                
                        }

                    }
                    else
                    {
                        retVal.errorCode = stocks.error.errorCode;
                        retVal.errorMessage = stocks.error.errorMessage;
                    }
                }
                else
                {
                    retVal.errorCode = -11;
                    retVal.errorMessage = response.StatusCode.ToString();
                }
            }
            catch (Exception err)
            {
                retVal.errorCode = -11;
                retVal.errorMessage = err.Message;
            }

            return retVal;
        }

        /// <summary>
        /// [RelayCommand] makes the toolkit generate a ShowClickedCommand for binding. Builds the
        /// SellStock query with the same market, stock, price, volume, date, account and owner
        /// parameters as Sell, but with no key, no token, no escaping and no validation, and
        /// returns the string without sending it.
        /// </summary>
        [RelayCommand]
        public async Task<string> ShowClicked()
        {
            UILoginData loginData = await StockTools.GetToken();
            string URLString = StockTools.URL_Prefix + "SellStock";

            // The market follows from the account alone: USDNonReg maps to DOW and every other
            // account to TSE.
            if (SelectedAccount == "USDNonReg")
            {
                URLString += "&market=" + "DOW";
            }
            else
            {
                URLString += "&market=" + "TSE";
            }

            URLString += "&stockName=" + SelectedStock;
            URLString += "&sellPrice=" + SellPrice;
            URLString += "&sellVolume=" + SellVolume;
            // SellDate.Date drops the time of day, so only the year, month and day go out as
            // yyyy-MM-dd.
            URLString += "&sellDate=" + SellDate.Date.ToString("yyyy-MM-dd"); ;
            URLString += "&account=" + SelectedAccount;
            URLString += "&owner=" + SelectedOwner;
            
            return URLString;
        }

        /// <summary>
        /// Validates the form, sends the sale to SellStock and returns a UISoldStock describing it.
        /// Validation failures return -1 before any request is made; a non-success status or a
        /// thrown exception returns -10; a server error keeps its code and gets the stock name put
        /// in front of its message. GetToken runs before validation and outside the try block, so
        /// every call asks for a token.
        /// </summary>
        public async Task<UISoldStock> Sell()
        {
            //Validate all information

            UISoldStock retVal = new UISoldStock();
            UILoginData loginData = await StockTools.GetToken();

            HttpClient _client = new HttpClient();

            if (string.IsNullOrEmpty(SelectedStock))
            {
                retVal.error.errorCode = -1;
                retVal.error.errorMessage = "A Stock must be selected";
                return retVal;
            }

            if (string.IsNullOrEmpty(SellPrice))
            {
                retVal.error.errorCode = -1;
                retVal.error.errorMessage = "A Stock sell price must be entered";
                return retVal;
            }

            if (!double.TryParse(SellPrice, out double dSellPrice) || dSellPrice < 0.01)
            {
                retVal.error.errorCode = -1;
                retVal.error.errorMessage = "A Stock sell price must be entered";
                return retVal;
            }

            if (string.IsNullOrEmpty(SellVolume))
            {
                retVal.error.errorCode = -1;
                retVal.error.errorMessage = "A Stock sell volume must be entered";
                return retVal;
            }

            if (!double.TryParse(SellVolume, out double dSellVolume) || dSellVolume < 0.01)
            {
                retVal.error.errorCode = -1;
                retVal.error.errorMessage = "A Stock sell volume must be entered";
                return retVal;
            }

            // Only dates more than one year before now are refused; anything later, future dates
            // included, passes.
            if (SellDate < DateTime.Now.AddYears(-1))
            {
                retVal.error.errorCode = -1;
                retVal.error.errorMessage = "A sell date must be current";
                return retVal;
            }
            
            string URLString = StockTools.URL_Prefix + "SellStock";
            URLString += "?secretKey=" + UITools.APISecretKey;
            URLString += "&token=" + loginData.token;

            // Same account-to-market rule as ShowClicked.
            if (SelectedAccount == "USDNonReg")
            {
                URLString += "&market=" + "DOW";
            }
            else
            {
                URLString += "&market=" + "TSE";
            }

            URLString += "&stockName=" + Uri.EscapeDataString(SelectedStock);
            URLString += "&sellPrice=" + SellPrice;
            URLString += "&sellVolume=" + SellVolume;
            URLString += "&sellDate=" + SellDate.Date.ToString("yyyy-MM-dd"); ;
            URLString += "&account=" + SelectedAccount;
            URLString += "&owner=" + SelectedOwner;


            Uri uri = new Uri(string.Format(URLString, string.Empty));
            try
            {
                HttpResponseMessage response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    UIMyStock sellResults = JsonConvert.DeserializeObject<UIMyStock>(content) ?? new UIMyStock();

                    if (sellResults.error?.errorCode == 0)
                    {
                        // Name, market and purchase date come from the first returned entry; an
                        // empty stocks array throws here and is reported as -10.
                        retVal.stockName = sellResults.stocks[0].stockName;
                        retVal.market = sellResults.stocks[0].market;
                        retVal.purchaseDate = sellResults.stocks[0].purchaseDate;
                        // A sale that spans several lots reports their total volume at their
                        // volume-weighted purchase price.
                        retVal.purchaseVolume = sellResults.stocks.Sum(o => o.purchaseVolume);
                        // For lots of 10 at 5.00 and 30 at 9.00, volume is 40 and price is (50 +
                        // 270) / 40 = 8.00.
                        retVal.purchasePrice = sellResults.stocks.Sum(o => o.purchasePrice * o.purchaseVolume) / retVal.purchaseVolume;
                        // Sell price and volume repeat the form values rather than anything in the
                        // response.
                        retVal.sellPrice = Convert.ToDouble(SellPrice);
                        retVal.sellVolume = Convert.ToDouble(SellVolume);
                        retVal.sellDate = SellDate;
                        // With both fields cleared, a second Sell with no new input fails
                        // validation with -1 instead of sending the same sale again.
                        SellVolume = "";
                        SellPrice = "";
                    }
                    else
                    {
                        // A null error object from the server throws inside the try block and
                        // ends up as -10.
                        retVal.error.errorCode = sellResults.error.errorCode;
                        retVal.error.errorMessage = "saving " + SelectedStock + ": " + sellResults.error.errorMessage;
                    }
                }
                else
                {
                    retVal.error.errorCode = -10;
                    retVal.error.errorMessage = response.StatusCode.ToString();
                }
            }
            catch (Exception err)
            {
                retVal.error.errorCode = -10;
                retVal.error.errorMessage = err.Message;
            }

            return retVal;
        }
    }
}
