using System.Windows.Forms;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// DataGridView that can be told to size its columns again after it has been rebound, since
    /// columns created by a new DataSource do not always pick up the grid's auto size mode.
    /// </summary>
    public class CustomDataGridView : DataGridView
    {
        #region Public Methods

        /// <summary>
        /// Sizes every visible column to fit its header and cell contents, then repaints the grid
        /// so the new widths show at once. Call after binding and after hiding or renaming columns.
        /// </summary>
        public void ForceResize()
        {
            AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            Invalidate();
        }

        #endregion
    }
}
