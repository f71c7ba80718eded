using System.Drawing;
using System.Windows.Forms;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// Small borderless window showing one line of text while a long task runs. The caller shows
    /// it modally and closes it when the work is done.
    /// </summary>
    public class FrmSplashScreen : Form
    {
        #region Constructor Methods

        public FrmSplashScreen()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The text shown in the middle of the splash screen.
        /// </summary>
        public string SplashLabelText
        {
            get { return labelSplash.Text; }
            set { labelSplash.Text = value; }
        }

        #endregion

        #region Windows Form Designer generated code

        private Label labelSplash;

        private void InitializeComponent()
        {
            this.labelSplash = new Label();
            this.SuspendLayout();
            // 
            // labelSplash
            // 
            this.labelSplash.BackColor = Color.White;
            this.labelSplash.Dock = DockStyle.Fill;
            this.labelSplash.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
            this.labelSplash.Name = "labelSplash";
            this.labelSplash.TabIndex = 0;
            this.labelSplash.Text = "Please wait...";
            this.labelSplash.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // FrmSplashScreen
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            // The gray form around the white label shows as a 2-pixel frame.
            this.BackColor = Color.Gray;
            this.ClientSize = new Size(320, 90);
            this.ControlBox = false;
            this.Controls.Add(this.labelSplash);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FrmSplashScreen";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Please wait";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
