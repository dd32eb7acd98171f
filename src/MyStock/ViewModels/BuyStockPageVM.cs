/*
 * Backs a stock purchase form whose owner and account lists, name, price and volume text fields,
 * small-volume flag and purchase date are all bound as observable properties. Buy first checks the
 * owner and account pairing, then that price and volume parse as numbers, then the
 * price-versus-volume rule, and returns a UIMyStock with code -12 at the first failure. With a
 * name present, it gets a token, sends the fields as an AddOwnedStock GET query and returns the
 * server's deserialized reply. A reply with error code 0 clears the name, price and volume fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MyStock.Model;
using Newtonsoft.Json;
using StockPriceTools.Model;
using static StockPriceTools.Model.StockTools;

namespace MyStock.ViewModels
{
    public partial class BuyStockPageVM : ObservableObject
    {
        // Declare my variables
        private App? theApp;

        // Observable Objects and variables
        [ObservableProperty] List<string> ownerList = new List<string>();
        [ObservableProperty] string selectedOwner = "";
        [ObservableProperty] List<string> accountList = new List<string>();
        [ObservableProperty] string selectedAccount = "";
        [ObservableProperty] string stockName = "";
        [ObservableProperty] string stockPrice = "";
        [ObservableProperty] string stockVolume = "";
        [ObservableProperty] bool smallVolume = false; // Does not trigger an error if Price is bigger than volume when True
        [ObservableProperty] DateTime purchaseDate = DateTime.Now;

        /// <summary>
        /// The defaults of Joint owner and NonReg account are a pairing that passes every account
        /// check in Buy.
        /// </summary>
        public BuyStockPageVM()
        {
            // Initialzie Lists and Selected Items
            ValidAccounts accounts = new ValidAccounts();
            ValidOwners owners = new ValidOwners();
            OwnerList = owners.validOwners;
            SelectedOwner = "Joint";
            AccountList = accounts.validAccounts;
            SelectedAccount = "NonReg";
            PurchaseDate = DateTime.Now;
            theApp = (App)Application.Current!;
        }

        public async Task<UIMyStock> Buy()
        {
            UIMyStock retVal = new UIMyStock();
            HttpClient _client = new HttpClient();

            // The pairing rules run in order and the first match returns, so only one message is
            // ever reported per call.
            if((SelectedAccount == "TFSA") && (SelectedOwner == "Joint"))
            {
                retVal.error.errorCode = -12;
                retVal.error.errorMessage = "Joint Account does not have a TFSA";
                return retVal;
            }
            if(SelectedAccount == "USDNonReg")
            {
                if ((SelectedOwner == "Joint")||(SelectedOwner == "Robin"))
                {
                    retVal.error.errorCode = -12;
                    retVal.error.errorMessage = "Neither Joint nor Robin Accounts have a USD";
                    return retVal;
                }
            }
            if(SelectedAccount == "NonReg")
            {
                if (SelectedOwner == "Robin")
                {
                    retVal.error.errorCode = -12;
                    retVal.error.errorMessage = "Robin does not have a Non-Registered Account";
                    return retVal;
                }
            }
            // The short-circuit means a bad price returns before volume is parsed; neither parsed
            // value is sent, only used for the check below.
            if(!double.TryParse(StockPrice, out double dPrice) || !double.TryParse(StockVolume, out double dVolume))
            {
                retVal.error.errorCode = -12;
                retVal.error.errorMessage = "Price and Volume must be numbers";
                return retVal;
            }
            // For example, price 12.5 with volume 10 is rejected unless SmallVolume is set, while
            // equal values such as 10 and 10 pass.
            if(dPrice > dVolume)
            {
                if (SmallVolume != true)
                {
                    retVal.error.errorCode = -12;
                    retVal.error.errorMessage = "Check small Volume, when price is greater than Volume";
                    return retVal;
                }
            }
            //Check for required
            if (StockName != "" && StockName != null)
            {
                UILoginData loginData = await StockPriceTools.Model.StockTools.GetToken();
                
                string theURL = StockPriceTools.Model.StockTools.URL_Prefix + "AddOwnedStock";

                // Only the stock name is escaped below; price and volume go out as the raw typed
                // text, not the parsed doubles.
                theURL += "?secretKey=" + UITools.APISecretKey;
                theURL += "&token=" + loginData.token;

                // The market follows the account alone: USDNonReg maps to DOW and every other
                // account to TSE.
                if (SelectedAccount == "USDNonReg")
                {
                    theURL += "&market=DOW";
                }
                else
                {
                    theURL += "&market=TSE";
                }
                theURL += "&stockName=" + Uri.EscapeDataString(StockName);
                theURL += "&purchasePrice=" + StockPrice;
                theURL += "&purchaseVolume=" + StockVolume;
                // Only the date part is sent, so a date of March 5 at any hour becomes 2024-03-05
                // style text.
                theURL += "&purchaseDate=" + PurchaseDate.Date.ToString("yyyy-MM-dd");
                theURL += "&account=" + SelectedAccount;
                theURL += "&owner=" + SelectedOwner;

                Uri theUri = new Uri(string.Format(theURL, string.Empty));
                try
                {
                    HttpResponseMessage response = await _client.GetAsync(theUri);
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        // A null deserialization result is replaced with a new UIMyStock so the
                        // error check below always has an object.
                        retVal = JsonConvert.DeserializeObject<UIMyStock>(content) ?? new UIMyStock();
                        // Fields clear only on success, so a rejected entry stays on screen for
                        // correction; owner, account, date and SmallVolume are kept either way.
                        if (retVal.error.errorCode == 0)
                        {
                            StockVolume = "";
                            StockPrice = "";
                            StockName = "";
                        }
                    }
                    else
                    {
                        // -3 marks request, transport and missing-name failures, while -12 marks
                        // the owner, account, number and volume rules above.
                        retVal.error.errorCode = -3;
                        retVal.error.errorMessage = response.StatusCode.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the request, reading the body or deserializing land here;
                    // GetToken and the Uri constructor run outside this try, so their exceptions
                    // reach the caller.
                    retVal.error.errorCode = -3;
                    retVal.error.errorMessage = ex.Message;
                }
            }
            else
            {
                retVal.error.errorCode = -3;
                retVal.error.errorMessage = "Stock Name required";
            }
            return retVal;
        }
    }
}
