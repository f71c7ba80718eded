/*
 * Shows the seven load detail groups in a list box, lets the user move the selected one up or
 * down, and on OK writes the list order back to the setting. The constructor parses the saved
 * string, both arrow buttons go through MoveSelectedGroup, and the OK handler serializes whatever
 * order the list then holds; Cancel saves nothing. LoadDetailGroups is shared with
 * FormSetGridColumnOptions, which builds its check list from the same instances.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ConnectionNetworkingTrafficGenerator.Properties;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// Lets the user reorder the groups of the Directory Load Details tab. The order is stored in
    /// Settings.Default.LoadDetailsDisplayOrder as the groups' lowercase keys joined by ';'.
    /// </summary>
    public class FormSetDetailsDisplayOrder : Form
    {
        #region Fields

        /// <summary>
        /// The seven load detail groups: Alias is the key stored in settings, Description the name
        /// shown to the user. Also used by FormSetGridColumnOptions for the grid column sets.
        /// </summary>
        internal static readonly ListItem[] LoadDetailGroups =
        {
            new ListItem("users", "Users"),
            new ListItem("lists", "Lists"),
            new ListItem("contacts", "Contacts"),
            new ListItem("vpimcontacts", "VPIM Contacts"),
            new ListItem("partitions", "Partitions"),
            new ListItem("searchspaces", "Search Spaces"),
            new ListItem("messages", "Messages")
        };

        #endregion

        #region Constructor Methods

        /// <summary>
        /// Lists the groups in the saved order; unknown keys are skipped and groups missing from
        /// the saved order are added at the end.
        /// </summary>
        public FormSetDetailsDisplayOrder()
        {
            InitializeComponent();

            // Lowercasing makes the match against the lowercase aliases ignore case. An empty
            // setting splits into one empty key, which matches nothing, so the array order is
            // used.
            var savedOrder = Settings.Default.LoadDetailsDisplayOrder.ToLower().Split(';').ToList();
            foreach (string key in savedOrder)
            {
                ListItem group = LoadDetailGroups.FirstOrDefault(g => g.Alias == key);
                // The Contains check drops repeated keys, and it works because every item is one
                // of the same static instances. For example, "Messages;users;bogus;users" lists
                // Messages and Users, then the other five in array order.
                if (group != null && !listGroups.Items.Contains(group))
                    listGroups.Items.Add(group);
            }
            foreach (ListItem group in LoadDetailGroups.Where(g => !listGroups.Items.Contains(g)))
            {
                listGroups.Items.Add(group);
            }
            // The list always ends up with all seven groups, so index 0 exists and a group is
            // selected for the arrow buttons.
            listGroups.SelectedIndex = 0;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Moves the selected group pOffset places (-1 up, +1 down) and keeps it selected.
        /// </summary>
        private void MoveSelectedGroup(int pOffset)
        {
            int index = listGroups.SelectedIndex;
            int newIndex = index + pOffset;
            // Nothing happens when nothing is selected, when the top item moves up or when the
            // bottom item moves down.
            if (index < 0 || newIndex < 0 || newIndex >= listGroups.Items.Count)
                return;

            object group = listGroups.Items[index];
            // Removing first and then inserting at newIndex swaps the item with its neighbour:
            // [A,B,C] with A selected and +1 becomes [B,C], then [B,A,C]. The selection is set
            // again because the item was removed and reinserted.
            listGroups.Items.RemoveAt(index);
            listGroups.Items.Insert(newIndex, group);
            listGroups.SelectedIndex = newIndex;
        }

        #endregion

        #region Event Handling

        private void buttonUp_Click(object sender, EventArgs e)
        {
            MoveSelectedGroup(-1);
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            MoveSelectedGroup(1);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Every group is written in list order, so reopening the form restores exactly this
            // order.
            Settings.Default.LoadDetailsDisplayOrder =
                string.Join(";", listGroups.Items.Cast<ListItem>().Select(g => g.Alias));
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
        private ListBox listGroups;
        private Button buttonUp;
        private Button buttonDown;
        private Button buttonOk;
        private Button buttonCancel;

        /// <summary>
        /// AcceptButton and CancelButton map Enter and Escape to the OK and Cancel handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelInstructions = new Label();
            this.listGroups = new ListBox();
            this.buttonUp = new Button();
            this.buttonDown = new Button();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelInstructions
            // 
            this.labelInstructions.AutoSize = true;
            this.labelInstructions.Location = new Point(12, 9);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new Size(200, 13);
            this.labelInstructions.TabIndex = 0;
            this.labelInstructions.Text = "Order of the groups on the load details tab:";
            // 
            // listGroups
            // 
            this.listGroups.IntegralHeight = false;
            this.listGroups.Location = new Point(12, 28);
            this.listGroups.Name = "listGroups";
            this.listGroups.Size = new Size(180, 130);
            this.listGroups.TabIndex = 1;
            // 
            // buttonUp
            // 
            this.buttonUp.Location = new Point(200, 28);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new Size(77, 26);
            this.buttonUp.TabIndex = 2;
            this.buttonUp.Text = "&Up";
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new EventHandler(this.buttonUp_Click);
            // 
            // buttonDown
            // 
            this.buttonDown.Location = new Point(200, 60);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new Size(77, 26);
            this.buttonDown.TabIndex = 3;
            this.buttonDown.Text = "&Down";
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new EventHandler(this.buttonDown_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(117, 170);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(77, 26);
            this.buttonOk.TabIndex = 4;
            this.buttonOk.Text = "&OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(200, 170);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(77, 26);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FormSetDetailsDisplayOrder
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(289, 208);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonDown);
            this.Controls.Add(this.buttonUp);
            this.Controls.Add(this.listGroups);
            this.Controls.Add(this.labelInstructions);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSetDetailsDisplayOrder";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Load Details Display Order";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
