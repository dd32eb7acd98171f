/*
 * Builds a list of three allowed account names in the constructor; the public field leaves it open
 * to change.
 */
using System.Collections.Generic;

namespace MyStock.Model
{
    public class ValidAccounts
    {
        public List<string> validAccounts;
        public ValidAccounts()
        {
            validAccounts = new List<string>();
            validAccounts.Add("NonReg"); 
            validAccounts.Add("TFSA");
            validAccounts.Add("USDNonReg"); 
        }
    }
}
