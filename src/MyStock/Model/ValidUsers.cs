/*
 * Builds a list of two allowed user names in the constructor, in a set order.
 */
using System.Collections.Generic;

namespace MyStock.Model
{
    public class ValidUsers
    {
        public List<string> validUsers;
        public ValidUsers()
        {
            validUsers = new List<string>();
            validUsers.Add("Pat");
            validUsers.Add("Lee");
        }
    }
}
