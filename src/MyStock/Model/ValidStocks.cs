/*
 * Ties an owner and account to a stock list that starts empty; entries come only from code adding
 * to it.
 */
using System.Collections.Generic;

namespace MyStock.Model
{
    public class ValidStocks
    {
        public string owner;
        public string account;
        public List<string> validStocks;
        public ValidStocks(string _owner, string _account)
        {
            owner = _owner;
            account = _account;
            validStocks = new List<string>();
        }
    }
}
