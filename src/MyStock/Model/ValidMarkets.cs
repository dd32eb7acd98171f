/*
 * Builds a list of two allowed market codes in the constructor, in a set order.
 */
using System.Collections.Generic;

namespace MyStock.Model
{
    public class ValidMarkets
    {
        public List<string> validMarkets;
        public ValidMarkets()
        {
            validMarkets = new List<string>();
            validMarkets.Add("TSE");
            validMarkets.Add("DOW"); 
        }
    }
}
