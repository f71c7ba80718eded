/*
 * Shows one check box per load detail group, checked from the saved setting, and on OK saves the
 * checked groups' keys back to it; Cancel saves nothing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ConnectionNetworkingTrafficGenerator.Properties;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// Lets the user pick which column sets the server grid shows. The choice is stored in
    /// Settings.Default.ColumnSetsToDisplay as the checked sets' lowercase keys joined by ';'.
    /// </summary>
    public class FormSetGridColumnOptions : Form
    {
        #region Constructor Methods

        /// <summary>
        /// One check box per column set, checked when its key is in the saved list.
        /// </summary>
        public FormSetGridColumnOptions()
        {
            InitializeComponent();

            // Keys are compared exactly with the lowercase aliases, with no case folding. An empty
            // setting gives one empty key, so no box starts checked.
            var visibleSets = Settings.Default.ColumnSetsToDisplay.Split(';').ToList();
            foreach (ListItem columnSet in FormSetDetailsDisplayOrder.LoadDetailGroups)
            {
                // Items follow the LoadDetailGroups array order, not the saved display order.
                listColumnSets.Items.Add(columnSet, visibleSets.Contains(columnSet.Alias));
            }
        }

        #endregion

        #region Event Handling

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // CheckedItems come in list order, so the saved string is in array order; with nothing
            // checked the setting becomes empty.
            Settings.Default.ColumnSetsToDisplay =
                string.Join(";", listColumnSets.CheckedItems.Cast<ListItem>().Select(s => s.Alias));
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #region Windows Form Designer generated code

        private Label labelInstructions;
        private CheckedListBox listColumnSets;
        private Button buttonOk;
        private Button buttonCancel;

        /// <summary>
        /// CheckOnClick toggles a box with a single click instead of select then click.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelInstructions = new Label();
            this.listColumnSets = new CheckedListBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelInstructions
            // 
            this.labelInstructions.AutoSize = true;
            this.labelInstructions.Location = new Point(12, 9);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new Size(180, 13);
            this.labelInstructions.TabIndex = 0;
            this.labelInstructions.Text = "Column sets shown in the server grid:";
            // 
            // listColumnSets
            // 
            this.listColumnSets.CheckOnClick = true;
            this.listColumnSets.IntegralHeight = false;
            this.listColumnSets.Location = new Point(12, 28);
            this.listColumnSets.Name = "listColumnSets";
            this.listColumnSets.Size = new Size(222, 130);
            this.listColumnSets.TabIndex = 1;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(74, 170);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(77, 26);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "&OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(157, 170);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(77, 26);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FormSetGridColumnOptions
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(246, 208);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.listColumnSets);
            this.Controls.Add(this.labelInstructions);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSetGridColumnOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Grid Column Options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
