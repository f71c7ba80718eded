using System;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// Alias and description pair used to fill list controls.
    /// </summary>
    public class ListItem
    {
        #region Fields
        /// <summary>
        /// Returned by ToString, so list controls show this text.
        /// </summary>
        public string Description;
        public string Alias;
        
        #endregion
        // method ListItem
        //
        // Constructor to store parameters for User Tempaltes, distribution lists, custom roles and class of service lists
        //
        // Parameters
        //  alias - object alias (UCTemplate_Employee)
        //  desciption - template description (Employee Template)
        // Return - Void
        public ListItem(string pAlias, string pDescription)
        {
            // Both values are stored as given; null or empty strings are kept unchanged.
            Description = pDescription;
            Alias = pAlias;
        }

        // method ToString
        //
        // Override the ToString for the listItems.  This allows the list to return only
        // the description of the item (otherwise the full type would be
        // returned)
        //
        // Parameters:
        //      none
        //
        // Returns:
        //      String - the description of the item
        //
        public override string ToString()
        {
            // A null description makes the list show an empty entry.
            return Description;
        }
    }
}
