/*
 * Holds the login screen's chosen user and password and logs in against a remote endpoint. Login
 * serializes a UILoginData to JSON, encrypts it with UITools and sends it with
 * UITools.APISecretKey in the query string of a GET; the reply is decrypted and deserialized back
 * into UILoginData. Failures come back as error codes in the result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using StockPriceTools.Model;
using static StockPriceTools.Model.StockTools;
using static StockPriceTools.Model.UITools;
using CommunityToolkit.Mvvm.ComponentModel;

namespace MyStock.ViewModels; 

public partial class LoginPageVM : ObservableObject {
    [ObservableProperty] private List<string> userNames; 
    [ObservableProperty] private string userName; 
    [ObservableProperty] private string password;

    /// <summary>
    /// Preselects the first of the two fixed names; the empty password keeps TrimEnd in Login from
    /// running on null.
    /// </summary>
    public LoginPageVM() {
        UserNames = new(); 
        UserNames.Add("Alex"); 
        UserNames.Add("Sam"); 
        UserName = "Alex";
        Password = "";
    }

    public async Task<UILoginData> Login() {
        UILoginData loginData = new();
        string accessCode;
        HttpClient myClient = new HttpClient();

        string url = StockTools.URL_Prefix + "UILogin";
        // A chosen name of Alex is sent as Alex_app.
        loginData.userName = UserName + "_app";
        loginData.password = Password.TrimEnd();
        loginData.bloggedIn = false;
        loginData.twoFactorAuthentication = "N";
        accessCode = UITools.EncryptString(JsonConvert.SerializeObject(loginData));
        url = url + "?secretKey=" + UITools.APISecretKey + "&loginDetails=" + accessCode;
        var uri = new Uri(string.Format(url, string.Empty));
        try {
            var response = await myClient.GetAsync(uri);
            if (!response.IsSuccessStatusCode) {
                loginData.error.errorCode = -9;
                loginData.error.errorMessage = "Network failure";
            } else {
                string s = UITools.DecryptString(await response.Content.ReadAsStringAsync());
                // A null result is replaced by a new UILoginData, so the bloggedIn check below
                // still runs.
                loginData = JsonConvert.DeserializeObject<UILoginData>(s) ?? new UILoginData();
                if (!loginData.bloggedIn) {
                    loginData.bloggedIn = false;
                    loginData.error.errorMessage = "Wrong Password";
                }
            }
        } catch (Exception ex) {
            // -8 marks a thrown exception, while -9 marks a non-success status.
            loginData.error.errorCode = -8;
            loginData.error.errorMessage = ex.Message;
        }

        return loginData;
    }
}
