/*
 * Handles the network side of the tools. UITools turns strings into AES-encrypted hex text and
 * back. StockTools uses it to request a login token, and separately posts mail requests as plain
 * JSON. GetToken reports failures through the returned object's error field instead of throwing.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace StockPriceTools.Model
{
    public class UITools
    {
        public static string APISecretKey = "<api-secret-key>";
        public static string EncryptSecretKey = "<encrypt-secret-key-placeholder>";

        public static string EncryptString(string plainText)
        {
            byte[] iv = new byte[16];
            byte[] array;
            using (Aes aes = Aes.Create())
            {
                // The UTF-8 bytes of the key string become the AES key, so the string must encode
                // to 16, 24 or 32 bytes, otherwise setting Key throws.
                aes.Key = Encoding.UTF8.GetBytes(UITools.EncryptSecretKey);
                // Both methods build the IV the same way, so DecryptString undoes EncryptString
                // only while the two stay in step.
                aes.IV = iv;
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (MemoryStream memoryStream = new())
                {
                    using (CryptoStream? cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (var streamWriter = new StreamWriter(cryptoStream))
                        {
                            streamWriter.Write(plainText);
                        }
                        // The buffer is read only after the writer is disposed, because disposing
                        // it closes the CryptoStream, which writes the final padded block.
                        // MemoryStream.ToArray still works once the stream is closed.
                        array = memoryStream.ToArray();
                    }
                }
            }
            // Hex uses only 0-9 and A-F, so the result can sit in a query string unescaped. For
            // example, 20 bytes of text pad to 32 bytes and come back as 64 hex characters.
            return Convert.ToHexString(array);
        }

        public static string DecryptString(string cipherText)
        {
            byte[] iv = new byte[16];
            // FromHexString throws on odd-length or non-hex input, and a wrong key or altered text
            // normally fails on padding while reading. Inside GetToken, both land in its catch
            // block.
            byte[] buffer = Convert.FromHexString(cipherText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(UITools.EncryptSecretKey);
                aes.IV = iv;
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using (MemoryStream memoryStream = new MemoryStream(buffer))
                {
                    using (CryptoStream cryptoStream = new(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (var streamReader = new StreamReader(cryptoStream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
        }

    }

    public class StockTools
    {
        public static string URL_Prefix = "https://stocktools.stockservice.example/";
        public static string RPT_URL_Prefix = "https://stockreporting.stockservice.example/";
        public static string MAIL_URL = "https://www.stockservice.example/php/SendMailMessage.php";



        public StockTools()
        {
        }

        public async static Task<UILoginData?> GetToken()
        {
            var loginData = new UILoginData();

            HttpClient httpClient = new HttpClient();
            String Url = URL_Prefix + "Token";

            loginData.userName = "system";
            loginData.password = "<service-password>";
            loginData.twoFactorAuthentication = "N";
            loginData.bloggedIn = false;

            String sBody1 = JsonConvert.SerializeObject(loginData);
            string sBody = UITools.EncryptString(sBody1);

            // The query carries the API key and the encrypted login JSON. The reply body is then
            // treated as hex ciphertext under the same key.
            String tmpUrl = Url + "?secretKey=" + UITools.APISecretKey + "&loginDetails=" + sBody;

            var RequestUrlString = String.Format(tmpUrl, string.Empty);

            Uri RequestUri = new Uri(RequestUrlString);

            try
            {
                var response = await httpClient.GetAsync(RequestUri);
                if (response.IsSuccessStatusCode)
                {
                    string responseBody1 = await response.Content.ReadAsStringAsync();
                    string responseBody = UITools.DecryptString(responseBody1);

                    // A null deserialization result is replaced by a fresh object, which then has
                    // bloggedIn false and goes down the Wrong Password path.
                    loginData = JsonConvert.DeserializeObject<UILoginData>(responseBody) ?? new UILoginData();

                    // A reply with bloggedIn false keeps its errorCode but gets the message Wrong
                    // Password, so success shows in bloggedIn, not in errorCode alone.
                    if (!loginData.bloggedIn)
                    {
                        loginData.bloggedIn = false;
                        loginData!.error!.errorMessage = "Wrong Password";
                    }
                }
                else
                {
                    // Error codes tell failures apart: -9 means a non-success HTTP status, and -8
                    // means any exception, including a decryption or JSON error in the reply.
                    loginData.error!.errorCode = -9;
                    loginData.error!.errorMessage = "Network failure";
                }
            }
            catch (Exception ex)
            {
                loginData.error!.errorCode = -8;
                loginData.error!.errorMessage = ex.Message;
            }
            return (loginData);
        }

        /// <summary>
        /// Sends a mail request with the address in the username field. Task.Run with .Result makes
        /// the method wait for the post and its reply before returning.
        /// </summary>
        public  static void SendEmail(string emailAddress, string subject, string messageText, bool bSMSText)
        {
            try
            {
                HttpClient _client = new HttpClient();

                var emailData = new Data2();
                emailData.data = new Data1();
                emailData.data.username = emailAddress;
                emailData.data.subject = subject;
                emailData.data.message = messageText;

                var jsonData = JsonConvert.SerializeObject(emailData);
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                var responseTask = Task.Run(async () => await _client.PostAsync(
                 MAIL_URL,
                 content));

                var response = responseTask.Result;

                if (response.IsSuccessStatusCode)
                {
                    var responseContentTask = Task.Run(async () => await response.Content.ReadAsStringAsync());
                    var responseContent = responseContentTask.Result;
                    string sMessage = responseContent.ToString();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only printed and never rethrown, so the caller gets no signal of
                // a failed send.
                System.Console.WriteLine("Error occured: " + ex.Message);
            }
        }
    }
}
