using System.Drawing;

namespace ConnectionNetworkingTrafficGenerator.Properties
{
    /// <summary>
    /// Images used by the forms, created in code.
    /// </summary>
    internal class Resources
    {
        #region Fields

        private static Bitmap _refresh24;

        #endregion

        /// <summary>
        /// Blank 24x24 placeholder for the Refresh menu item, created once and then reused.
        /// </summary>
        internal static Bitmap refresh_24
        {
            get { return _refresh24 ?? (_refresh24 = new Bitmap(24, 24)); }
        }
    }
}
