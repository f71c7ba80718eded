/*
 * Fills text boxes and check boxes from an existing profile or a new default one, and on OK parses
 * and checks every field before building a fresh TrafficProfile from them. Whole-number fields go
 * through ReadUInt, which reports the first bad field and moves the focus to it. The objects to
 * delete field is parsed separately because it is signed. The caller should read TrafficProfile
 * only after an OK result; otherwise it stays null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ConnectionNetworkingTrafficGenerator.ProfileManagement
{
    /// <summary>
    /// Adds or edits a directory traffic profile. The result is built into TrafficProfile only
    /// when OK is pressed with valid values; the profile passed in is never changed.
    /// </summary>
    public class FrmEditDirectoryProfile : Form
    {
        #region Constructor Methods

        /// <summary>
        /// pProfile is null to add a new profile (empty name, zero values) or the profile to edit.
        /// When editing, the name is read-only: the callers save the result under its name and
        /// keep their selection, so a new name would leave a copy behind instead of renaming.
        /// </summary>
        public FrmEditDirectoryProfile(TrafficProfile pProfile)
        {
            InitializeComponent();

            if (pProfile == null)
            {
                Text = "Add Directory Profile";
                pProfile = new TrafficProfile();
            }
            else
            {
                Text = "Edit Directory Profile";
                textName.ReadOnly = true;
            }

            textName.Text = pProfile.Name;
            // The numbers are shown with ToString, so the parsing on OK reads back the same values
            // when they are left unchanged.
            textCreatesPerHour.Text = pProfile.CreatesPerHour.ToString();
            textDeletesPerHour.Text = pProfile.DeletesPerHour.ToString();
            textEditsPerHour.Text = pProfile.EditsPerHour.ToString();
            textVoiceNameEditsPerHour.Text = pProfile.VoiceNameEditsPerHour.ToString();
            textMaxCount.Text = pProfile.MaxCount.ToString();
            textObjectsToDelete.Text = pProfile.ObjectsToDeleteWhenMaxReached.ToString();
            textRunForMinutes.Text = pProfile.RunForMinutes.ToString();
            checkDeleteOldestObjectsFirst.Checked = pProfile.DeleteOldestObjectsFirst;
            checkEditOldestObjectsFirst.Checked = pProfile.EditOldestObjectsFirst;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The profile built from the fields; set only when the dialog returns DialogResult.OK.
        /// </summary>
        public TrafficProfile TrafficProfile { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads a whole number of 0 or more from pTextBox. On bad input tells the user which
        /// field (named by pLabel) is wrong, puts the focus there and returns false. Both profile
        /// editors use it.
        /// </summary>
        internal static bool ReadUInt(TextBox pTextBox, Label pLabel, out uint pValue)
        {
            // Trim allows surrounding spaces. Negative numbers, decimals, empty text and values
            // above uint.MaxValue fail the parse.
            if (uint.TryParse(pTextBox.Text.Trim(), out pValue))
                return true;

            // The message reuses the label text without its trailing colon, so "Creates per hour:"
            // gives "Creates per hour must be a whole number of 0 or more."
            MessageBox.Show(pLabel.Text.TrimEnd(':') + " must be a whole number of 0 or more.", "Invalid value",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
            pTextBox.Focus();
            // Selecting the bad text lets the user type over it at once.
            pTextBox.SelectAll();
            return false;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Validates every field in screen order and stops at the first bad one. The objects to
        /// delete value may also be -1 (delete all and stop) or 0 (stop creating at the maximum).
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // FormMain.NoProfileString is refused as a name. Any other name with non-blank
            // characters is stored as typed, without trimming.
            if (string.IsNullOrWhiteSpace(textName.Text) || textName.Text.Equals(FormMain.NoProfileString))
            {
                MessageBox.Show("Please enter a profile name.", "Invalid value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textName.Focus();
                return;
            }

            uint createsPerHour, deletesPerHour, editsPerHour, voiceNameEditsPerHour, maxCount, runForMinutes;
            // The || chain short-circuits, so only the first failing field shows a message and the
            // fields after it are not read.
            if (!ReadUInt(textCreatesPerHour, labelCreatesPerHour, out createsPerHour) ||
                !ReadUInt(textDeletesPerHour, labelDeletesPerHour, out deletesPerHour) ||
                !ReadUInt(textEditsPerHour, labelEditsPerHour, out editsPerHour) ||
                !ReadUInt(textVoiceNameEditsPerHour, labelVoiceNameEditsPerHour, out voiceNameEditsPerHour) ||
                !ReadUInt(textMaxCount, labelMaxCount, out maxCount))
            {
                return;
            }

            int objectsToDelete;
            // This field is an int, not a uint, so ReadUInt cannot be used. Here -1 and 0 pass,
            // while -2 or non-numeric text fail with this field's own message.
            if (!int.TryParse(textObjectsToDelete.Text.Trim(), out objectsToDelete) || objectsToDelete < -1)
            {
                MessageBox.Show("Objects to delete when max reached must be a whole number of -1 or more.", "Invalid value",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textObjectsToDelete.Focus();
                textObjectsToDelete.SelectAll();
                return;
            }

            // This field is read after the objects to delete field so the checks follow the screen
            // order.
            if (!ReadUInt(textRunForMinutes, labelRunForMinutes, out runForMinutes))
                return;

            // Reached only when every field is valid, so TrafficProfile is either null or fully
            // set.
            TrafficProfile = new TrafficProfile
            {
                Name = textName.Text,
                CreatesPerHour = createsPerHour,
                DeletesPerHour = deletesPerHour,
                EditsPerHour = editsPerHour,
                VoiceNameEditsPerHour = voiceNameEditsPerHour,
                MaxCount = maxCount,
                ObjectsToDeleteWhenMaxReached = objectsToDelete,
                DeleteOldestObjectsFirst = checkDeleteOldestObjectsFirst.Checked,
                EditOldestObjectsFirst = checkEditOldestObjectsFirst.Checked,
                RunForMinutes = runForMinutes
            };
            // The OK button has no DialogResult of its own, so the dialog stays open after a
            // failed check and closes only here.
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

        private Label labelName;
        private TextBox textName;
        private Label labelCreatesPerHour;
        private TextBox textCreatesPerHour;
        private Label labelDeletesPerHour;
        private TextBox textDeletesPerHour;
        private Label labelEditsPerHour;
        private TextBox textEditsPerHour;
        private Label labelVoiceNameEditsPerHour;
        private TextBox textVoiceNameEditsPerHour;
        private Label labelMaxCount;
        private TextBox textMaxCount;
        private Label labelObjectsToDelete;
        private TextBox textObjectsToDelete;
        private Label labelObjectsToDeleteHint;
        private Label labelRunForMinutes;
        private TextBox textRunForMinutes;
        private CheckBox checkDeleteOldestObjectsFirst;
        private CheckBox checkEditOldestObjectsFirst;
        private Button buttonOk;
        private Button buttonCancel;

        /// <summary>
        /// Tab indexes follow the rows from top to bottom, matching the order in which OK checks
        /// the fields.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new Label();
            this.textName = new TextBox();
            this.labelCreatesPerHour = new Label();
            this.textCreatesPerHour = new TextBox();
            this.labelDeletesPerHour = new Label();
            this.textDeletesPerHour = new TextBox();
            this.labelEditsPerHour = new Label();
            this.textEditsPerHour = new TextBox();
            this.labelVoiceNameEditsPerHour = new Label();
            this.textVoiceNameEditsPerHour = new TextBox();
            this.labelMaxCount = new Label();
            this.textMaxCount = new TextBox();
            this.labelObjectsToDelete = new Label();
            this.textObjectsToDelete = new TextBox();
            this.labelObjectsToDeleteHint = new Label();
            this.labelRunForMinutes = new Label();
            this.textRunForMinutes = new TextBox();
            this.checkDeleteOldestObjectsFirst = new CheckBox();
            this.checkEditOldestObjectsFirst = new CheckBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new Point(12, 15);
            this.labelName.Name = "labelName";
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Profile name:";
            // 
            // textName
            // 
            this.textName.Location = new Point(210, 12);
            this.textName.Name = "textName";
            this.textName.Size = new Size(278, 20);
            this.textName.TabIndex = 1;
            // 
            // labelCreatesPerHour
            // 
            this.labelCreatesPerHour.AutoSize = true;
            this.labelCreatesPerHour.Location = new Point(12, 41);
            this.labelCreatesPerHour.Name = "labelCreatesPerHour";
            this.labelCreatesPerHour.TabIndex = 2;
            this.labelCreatesPerHour.Text = "Creates per hour:";
            // 
            // textCreatesPerHour
            // 
            this.textCreatesPerHour.Location = new Point(210, 38);
            this.textCreatesPerHour.Name = "textCreatesPerHour";
            this.textCreatesPerHour.Size = new Size(70, 20);
            this.textCreatesPerHour.TabIndex = 3;
            // 
            // labelDeletesPerHour
            // 
            this.labelDeletesPerHour.AutoSize = true;
            this.labelDeletesPerHour.Location = new Point(12, 67);
            this.labelDeletesPerHour.Name = "labelDeletesPerHour";
            this.labelDeletesPerHour.TabIndex = 4;
            this.labelDeletesPerHour.Text = "Deletes per hour:";
            // 
            // textDeletesPerHour
            // 
            this.textDeletesPerHour.Location = new Point(210, 64);
            this.textDeletesPerHour.Name = "textDeletesPerHour";
            this.textDeletesPerHour.Size = new Size(70, 20);
            this.textDeletesPerHour.TabIndex = 5;
            // 
            // labelEditsPerHour
            // 
            this.labelEditsPerHour.AutoSize = true;
            this.labelEditsPerHour.Location = new Point(12, 93);
            this.labelEditsPerHour.Name = "labelEditsPerHour";
            this.labelEditsPerHour.TabIndex = 6;
            this.labelEditsPerHour.Text = "Edits per hour:";
            // 
            // textEditsPerHour
            // 
            this.textEditsPerHour.Location = new Point(210, 90);
            this.textEditsPerHour.Name = "textEditsPerHour";
            this.textEditsPerHour.Size = new Size(70, 20);
            this.textEditsPerHour.TabIndex = 7;
            // 
            // labelVoiceNameEditsPerHour
            // 
            this.labelVoiceNameEditsPerHour.AutoSize = true;
            this.labelVoiceNameEditsPerHour.Location = new Point(12, 119);
            this.labelVoiceNameEditsPerHour.Name = "labelVoiceNameEditsPerHour";
            this.labelVoiceNameEditsPerHour.TabIndex = 8;
            this.labelVoiceNameEditsPerHour.Text = "Voice name edits per hour:";
            // 
            // textVoiceNameEditsPerHour
            // 
            this.textVoiceNameEditsPerHour.Location = new Point(210, 116);
            this.textVoiceNameEditsPerHour.Name = "textVoiceNameEditsPerHour";
            this.textVoiceNameEditsPerHour.Size = new Size(70, 20);
            this.textVoiceNameEditsPerHour.TabIndex = 9;
            // 
            // labelMaxCount
            // 
            this.labelMaxCount.AutoSize = true;
            this.labelMaxCount.Location = new Point(12, 145);
            this.labelMaxCount.Name = "labelMaxCount";
            this.labelMaxCount.TabIndex = 10;
            this.labelMaxCount.Text = "Maximum object count:";
            // 
            // textMaxCount
            // 
            this.textMaxCount.Location = new Point(210, 142);
            this.textMaxCount.Name = "textMaxCount";
            this.textMaxCount.Size = new Size(70, 20);
            this.textMaxCount.TabIndex = 11;
            // 
            // labelObjectsToDelete
            // 
            this.labelObjectsToDelete.AutoSize = true;
            this.labelObjectsToDelete.Location = new Point(12, 171);
            this.labelObjectsToDelete.Name = "labelObjectsToDelete";
            this.labelObjectsToDelete.TabIndex = 12;
            this.labelObjectsToDelete.Text = "Objects to delete when max reached:";
            // 
            // textObjectsToDelete
            // 
            this.textObjectsToDelete.Location = new Point(210, 168);
            this.textObjectsToDelete.Name = "textObjectsToDelete";
            this.textObjectsToDelete.Size = new Size(70, 20);
            this.textObjectsToDelete.TabIndex = 13;
            // 
            // labelObjectsToDeleteHint
            // 
            this.labelObjectsToDeleteHint.AutoSize = true;
            this.labelObjectsToDeleteHint.Location = new Point(286, 171);
            this.labelObjectsToDeleteHint.Name = "labelObjectsToDeleteHint";
            this.labelObjectsToDeleteHint.TabIndex = 14;
            this.labelObjectsToDeleteHint.Text = "(0 = stop creating, -1 = delete all and end)";
            // 
            // labelRunForMinutes
            // 
            this.labelRunForMinutes.AutoSize = true;
            this.labelRunForMinutes.Location = new Point(12, 197);
            this.labelRunForMinutes.Name = "labelRunForMinutes";
            this.labelRunForMinutes.TabIndex = 15;
            this.labelRunForMinutes.Text = "Run for minutes (0 = no limit):";
            // 
            // textRunForMinutes
            // 
            this.textRunForMinutes.Location = new Point(210, 194);
            this.textRunForMinutes.Name = "textRunForMinutes";
            this.textRunForMinutes.Size = new Size(70, 20);
            this.textRunForMinutes.TabIndex = 16;
            // 
            // checkDeleteOldestObjectsFirst
            // 
            this.checkDeleteOldestObjectsFirst.AutoSize = true;
            this.checkDeleteOldestObjectsFirst.Location = new Point(12, 222);
            this.checkDeleteOldestObjectsFirst.Name = "checkDeleteOldestObjectsFirst";
            this.checkDeleteOldestObjectsFirst.TabIndex = 17;
            this.checkDeleteOldestObjectsFirst.Text = "Delete oldest objects first";
            this.checkDeleteOldestObjectsFirst.UseVisualStyleBackColor = true;
            // 
            // checkEditOldestObjectsFirst
            // 
            this.checkEditOldestObjectsFirst.AutoSize = true;
            this.checkEditOldestObjectsFirst.Location = new Point(12, 248);
            this.checkEditOldestObjectsFirst.Name = "checkEditOldestObjectsFirst";
            this.checkEditOldestObjectsFirst.TabIndex = 18;
            this.checkEditOldestObjectsFirst.Text = "Edit oldest objects first";
            this.checkEditOldestObjectsFirst.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(330, 284);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(77, 26);
            this.buttonOk.TabIndex = 19;
            this.buttonOk.Text = "&OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(411, 284);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(77, 26);
            this.buttonCancel.TabIndex = 20;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FrmEditDirectoryProfile
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(500, 322);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.checkEditOldestObjectsFirst);
            this.Controls.Add(this.checkDeleteOldestObjectsFirst);
            this.Controls.Add(this.textRunForMinutes);
            this.Controls.Add(this.labelRunForMinutes);
            this.Controls.Add(this.labelObjectsToDeleteHint);
            this.Controls.Add(this.textObjectsToDelete);
            this.Controls.Add(this.labelObjectsToDelete);
            this.Controls.Add(this.textMaxCount);
            this.Controls.Add(this.labelMaxCount);
            this.Controls.Add(this.textVoiceNameEditsPerHour);
            this.Controls.Add(this.labelVoiceNameEditsPerHour);
            this.Controls.Add(this.textEditsPerHour);
            this.Controls.Add(this.labelEditsPerHour);
            this.Controls.Add(this.textDeletesPerHour);
            this.Controls.Add(this.labelDeletesPerHour);
            this.Controls.Add(this.textCreatesPerHour);
            this.Controls.Add(this.labelCreatesPerHour);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.labelName);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmEditDirectoryProfile";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
