using System;
using System.Windows.Forms;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// TextBox that shows its own text as a tool tip, so a long value in a narrow box (such as a
    /// profile name) can still be read in full by hovering over it.
    /// </summary>
    public class TextBoxWithToolTip : TextBox
    {
        #region Fields

        private readonly ToolTip _toolTip = new ToolTip();

        #endregion

        #region Overrides

        /// <summary>
        /// Keeps the tool tip in step with the text; an empty text shows no tool tip.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            _toolTip.SetToolTip(this, Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
