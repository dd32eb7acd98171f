/*
 * Builds a list of three allowed owner names in the constructor; the public field leaves it open
 * to change.
 */
using System.Collections.Generic;

namespace MyStock.Model
{
    public class ValidOwners
    {
        public List<string> validOwners;
        public ValidOwners()
        {
            validOwners = new List<string>();
            validOwners.Add("Joint");
            validOwners.Add("Pat"); 
            validOwners.Add("Lee"); 
        }
    }
}
