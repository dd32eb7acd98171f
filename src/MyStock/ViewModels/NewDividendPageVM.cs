/*
 * View model behind the dividend form. It holds the owner and account choices, the stock name, the
 * amount text and the date as observable properties the page binds to. AddDividend fetches a token
 * through StockTools.GetToken, builds a GET query for the service's AddDividend endpoint and sends
 * it. It returns a UIDividend whose Error has code 0 on success, or -3 when the name is missing,
 * the HTTP status is not a success or the request throws. After a success it clears the name and
 * amount so the form is ready for the next entry.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MyStock.Model;
using Newtonsoft.Json;
using StockPriceTools.Model;

namespace MyStock.ViewModels
{
    public partial class NewDividendPageVM : ObservableObject
    {
        // Observable Objects and variables
        [ObservableProperty] List<string> ownerList = new List<string>();
        [ObservableProperty] string selectedOwner = "";
        [ObservableProperty] List<string> accountList = new List<string>();
        [ObservableProperty] string selectedAccount = "";
        [ObservableProperty] string stockName = "";
        [ObservableProperty] string dividend = "";
        [ObservableProperty] DateTime dividendDate = DateTime.Now;

        /// <summary>
        /// The pickers start on the owner "Joint" and the account "NonReg". The tests rely on these
        /// defaults when they do not pick.
        /// </summary>
        public NewDividendPageVM()
        {
            ValidAccounts accounts = new ValidAccounts();
            ValidOwners owners = new ValidOwners();
            OwnerList = owners.validOwners;
            SelectedOwner = "Joint";
            AccountList = accounts.validAccounts;
            SelectedAccount = "NonReg";
        }

        public async Task<UIDividend> AddDividend()
        {
            UIDividend retVal = new UIDividend();
            HttpClient _client = new HttpClient();

            //Check for required
            if (StockName != "" && StockName != null)
            {
                UILoginData loginData = await StockTools.GetToken();

                string theURL = StockTools.URL_Prefix + "AddDividend";

                theURL += "?secretKey=" + UITools.APISecretKey;
                theURL += "&token=" + loginData.token;

                // Only USDNonReg is sent as market DOW. Every other account, including an empty
                // one, is sent as TSE.
                if (SelectedAccount == "USDNonReg")
                {
                    theURL += "&market=DOW";
                }
                else
                {
                    theURL += "&market=TSE";
                }
                // Only the stock name is URL-escaped here; the other values are appended as they
                // stand.
                theURL += "&stockName=" + Uri.EscapeDataString(StockName);
                // The amount goes as typed text. This method does not check that it is a number or
                // positive.
                theURL += "&dividend=" + Dividend;
                // A fixed pattern keeps the date independent of the culture: 5 March 2026 is sent
                // as 2026-03-05.
                theURL += "&dividendDate=" + DividendDate.ToString("yyyy-MM-dd");
                theURL += "&account=" + SelectedAccount;
                theURL += "&owner=" + SelectedOwner;

                Uri theUri = new Uri(string.Format(theURL, string.Empty));
                try
                {
                    HttpResponseMessage response = await _client.GetAsync(theUri);
                    if (response.IsSuccessStatusCode)
                    {
                        string content = await response.Content.ReadAsStringAsync();
                        // If the body deserializes to null, a fresh UIDividend is returned
                        // instead.
                        retVal = JsonConvert.DeserializeObject<UIDividend>(content) ?? new UIDividend();
                        // The name and amount are cleared only when the service reports code 0, so
                        // a refused entry stays on screen for correction.
                        if (retVal.Error.errorCode == 0)
                        {
                            StockName = "";
                            Dividend = "";
                        }
                    }
                    else
                    {
                        retVal.Error.errorCode = -3;
                        // The message is the status code's name, for example "Unauthorized" for a
                        // 401.
                        retVal.Error.errorMessage = response.StatusCode.ToString();
                    }
                }
                catch (Exception ex)
                {
                    retVal.Error.errorCode = -3;
                    retVal.Error.errorMessage = ex.Message;
                }
            }
            else
            {
                // An empty or null stock name never contacts the service.
                retVal.Error.errorCode = -3;
                retVal.Error.errorMessage = "Stock Name required";
            }
            return retVal;
        }
    }
}
