/*
 * Shows a fixed-size about box centred on its parent, filling two labels from the application's
 * product name and version once the designer layout exists; one OK button serves as both accept
 * and cancel button and closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// About box showing the program's name and version, both read from the assembly.
    /// </summary>
    public class FormAbout : Form
    {
        #region Constructor Methods

        public FormAbout()
        {
            // Must run first: the labels set below are only created here.
            InitializeComponent();

            Text = "About " + Application.ProductName;
            labelProductName.Text = Application.ProductName;
            labelVersion.Text = "Version " + Application.ProductVersion;
        }

        #endregion

        #region Event Handling

        private void buttonOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Windows Form Designer generated code

        private Label labelProductName;
        private Label labelVersion;
        private Button buttonOk;

        private void InitializeComponent()
        {
            this.labelProductName = new Label();
            this.labelVersion = new Label();
            this.buttonOk = new Button();
            this.SuspendLayout();
            // 
            // labelProductName
            // 
            this.labelProductName.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            this.labelProductName.Location = new Point(12, 15);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new Size(336, 22);
            this.labelProductName.TabIndex = 0;
            this.labelProductName.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labelVersion
            // 
            this.labelVersion.Location = new Point(12, 45);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(336, 18);
            this.labelVersion.TabIndex = 1;
            this.labelVersion.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(142, 75);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(77, 26);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "&OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // FormAbout
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonOk;
            this.ClientSize = new Size(360, 113);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelProductName);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
