/*
 * Loads a weekly summary page's data. LoadActivity gets a token, then calls two HTTP endpoints in
 * turn: first for return figures, to show the latest weekly earning, then for transactions from
 * the last 30 days, to fill up to three dividend lines. Results go into observable string
 * properties. The two ready flags change only when the dividend call succeeds. Failures do not
 * throw; they come back in a UIErrorCode, and a later failure overwrites an earlier one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using StockPriceTools.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace MyStock.ViewModels
{
  public partial  class WeeklyPageVM : ObservableObject
  {
    /// <summary>
    /// Starts in the not-ready state with blank text until LoadActivity fills the properties.
    /// </summary>
    public WeeklyPageVM()
    {
        // The flags are the strings "true" and "false", not bools, and are always set as an
        // opposite pair.
        BPageNotReady = "true";
        BPageReady = "false";
        Div1a = "";
        Div2a = "";
        Div3a = "";
        Div1b = "";
        Div2b = "";
        Div3b = "";
        EarningVal = "";

      theApp = (App)App.Current;
    }
    [ObservableProperty]
    public string bPageReady;
    [ObservableProperty]
    public string bPageNotReady;

    // earning
    [ObservableProperty]
    public string earningVal;
    [ObservableProperty]
    public string div1a;
    [ObservableProperty]
    public string div1b;
    [ObservableProperty]
    public string div2a;
    [ObservableProperty]
    public string div2b;
    [ObservableProperty]
    public string div3a;
    [ObservableProperty]
    public string div3b;

    App theApp;
    public async Task<UIErrorCode> LoadActivity()
    {
      // Each failure branch overwrites retVal, so if both calls fail, only the dividend error is
      // returned.
      UIErrorCode retVal = new UIErrorCode();
      UIROR ror = new UIROR();
      // The same token serves both requests; an exception here is outside both try blocks and
      // reaches the caller.
      var loginData = await StockTools.GetToken();
      var httpClient = new HttpClient();
      var uri = new Uri(string.Format(StockTools.URL_Prefix + "GetROR" + "?secretKey=" + UITools.APISecretKey + "&token=" + loginData.token + "&bGetAll=" + "false", string.Empty));
      
      try
      {
        var response = await httpClient.GetAsync(uri);
        if (response.IsSuccessStatusCode)
        {
          ror = Newtonsoft.Json.JsonConvert.DeserializeObject<UIROR>(await response.Content.ReadAsStringAsync());
          // A null ror skips this branch, but the else then reads ror.error and throws into the
          // catch below, giving code -1.
          if (ror?.error.errorCode == 0)
          {
            // Last() throws on an empty WeeklyEarnings list, which the catch turns into code -1
            // with the exception message.
            EarningVal = "$" + ror.WeeklyEarnings.Last().Earning.ToString();
          }
          else
          {
            retVal.errorCode = ror.error.errorCode;
            retVal.errorMessage = ror.error.errorMessage;
            EarningVal = $"$0.00";
          }
        }
        else
        {
          EarningVal = $"$0.0";
          // error stuff
          retVal.errorCode = -1;
          retVal.errorMessage = "retreiving Earnings data";
        }
      }
      catch (Exception ex)
      {
        EarningVal = $"$0.0";
        retVal.errorCode = -1;
        retVal.errorMessage = ex.Message;
      }

      // dividend
      string sReviewDate = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
      var str = StockTools.URL_Prefix + "ListTrans" + "?secretKey=" + UITools.APISecretKey+ "&token=" + loginData.token + "&reviewDate=" + sReviewDate;
      uri = new Uri(string.Format(str, string.Empty));
      try
      {
        var response = await httpClient.GetAsync(uri);
        if (response.IsSuccessStatusCode)
        {
          var stockTrans = JsonConvert.DeserializeObject<UIStockTrans>(await response.Content.ReadAsStringAsync());
          if (stockTrans?.error.errorCode == 0)
          {
            // A null dividend list is treated as empty, so the page can still become ready with no
            // dividend lines.
            var dsublist = (stockTrans.dividends == null) ? new List<UIDividend>() : stockTrans.dividends;

            // Keeps only the last three entries: with 5 dividends, RemoveRange(0, 2) drops the
            // first two, leaving original items 2 to 4.
            if (dsublist.Count > 3)
              dsublist.RemoveRange(0, dsublist.Count - 3);


            // Slots beyond Count are not cleared, so on a repeat call they keep text from an
            // earlier load.
            if (dsublist.Count > 0 ) 
            {
              Div1a = dsublist[0].Market + " " + dsublist[0].StockName + " $" + dsublist[0].Dividend.ToString();
              // "f" formats as a full date with a short time in the current culture.
              Div1b = dsublist[0].DividendDate.ToString("f");
            }

            if (dsublist.Count > 1)
            {
              Div2a = dsublist[1].Market + " " + dsublist[1].StockName + " $" + dsublist[1].Dividend.ToString();
              Div2b = dsublist[1].DividendDate.ToString("f");
            }
            if (dsublist.Count > 2)
            {
              Div3a = dsublist[2].Market + " " + dsublist[2].StockName + " $" + dsublist[2].Dividend.ToString();
              Div3b = dsublist[2].DividendDate.ToString("f");
            }
            // Only a successful dividend response flips the page to ready; an earning failure
            // alone does not block it.
            BPageNotReady = "false";
            BPageReady = "true";
          }
          else
          {
            // If stockTrans is null, this line throws, and the catch reports code -4.
            retVal.errorCode = stockTrans.error.errorCode;
            retVal.errorMessage = stockTrans?.error?.errorMessage ?? "";
          }

        }
        else
        {
          // error stuff
          retVal.errorCode = -3;
          retVal.errorMessage = "retreiving Dividends data";
        }
      }
      catch (Exception ex)
      {
        // -4 marks an exception, while -3 marks a non-success HTTP status.
        retVal.errorCode = -4;
        retVal.errorMessage = ex.Message;
      }
      return retVal;
    }
  }
}
