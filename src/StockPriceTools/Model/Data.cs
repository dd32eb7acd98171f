/*
 * Defines the request body for SendEmail. Data2 nests Data1 under a data key, so the JSON holds
 * username, message and subject inside data.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.ComponentModel.Design;

namespace StockPriceTools.Model
{
    public class Data2
    {
        public Data1 data { get; set; }
    }

    public class Data1
    {
        public string username { get; set; }
        public string message { get; set; }
        public string subject { get; set; }

        public static string SecretKey = "<data-secret-key>";
    }
}
