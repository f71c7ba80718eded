/*
 * A modal dialog for one message profile. The constructor fills the text and check boxes from the
 * given profile. OK checks the name, reads the eight numeric boxes through
 * FrmEditDirectoryProfile.ReadUInt, builds a new MessageProfile into TrafficProfile and returns
 * DialogResult.OK. Cancel returns DialogResult.Cancel and leaves TrafficProfile unset.
 * InitializeComponent has to run before anything else, because every control field stays null
 * until it does.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ConnectionNetworkingTrafficGenerator.ProfileManagement
{
    /// <summary>
    /// Adds or edits a message traffic profile. The result is built into TrafficProfile only when
    /// OK is pressed with valid values; the profile passed in is never changed.
    /// </summary>
    public class FrmEditMessageProfile : Form
    {
        #region Constructor Methods

        /// <summary>
        /// pProfile is null to add a new profile (empty name, zero values) or the profile to edit.
        /// When editing, the name is read-only: the callers save the result under its name and
        /// keep their selection, so a new name would leave a copy behind instead of renaming.
        /// </summary>
        public FrmEditMessageProfile(MessageProfile pProfile)
        {
            // This must come first: the lines below write to controls that InitializeComponent
            // creates.
            InitializeComponent();

            // Both branches fall through to the same filling code, so add mode shows a blank
            // MessageProfile in the same fields that edit mode uses.
            if (pProfile == null)
            {
                Text = "Add Message Profile";
                pProfile = new MessageProfile();
            }
            else
            {
                Text = "Edit Message Profile";
                textName.ReadOnly = true;
            }

            textName.Text = pProfile.Name;
            // The numbers are unsigned, so the boxes start with plain digits and no sign; with a
            // new profile each box shows "0".
            textSmallSendsToUserPerHour.Text = pProfile.SmallSendsToUserPerHour.ToString();
            textLargeSendsToUserPerHour.Text = pProfile.LargeSendsToUserPerHour.ToString();
            textSmallSendsToListPerHour.Text = pProfile.SmallSendsToListPerHour.ToString();
            textLargeSendsToListPerHour.Text = pProfile.LargeSendsToListPerHour.ToString();
            textMaxMessageCount.Text = pProfile.MaxMessageCount.ToString();
            textLocalTargetUsersToCreate.Text = pProfile.LocalTargetUsersToCreate.ToString();
            textLocalTargetListsToCreate.Text = pProfile.LocalTargetListsToCreate.ToString();
            textRunForMinutes.Text = pProfile.RunForMinutes.ToString();
            // The property name is spelled Mailbx, while the check box and its database column
            // spell it Mailbox.
            checkClearUnaddressedMessagesMailbox.Checked = pProfile.ClearUnaddressedMessagesMailbxAtStartup;
            checkClearLocalMailboxes.Checked = pProfile.ClearLocalMailboxesAtStartup;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The profile built from the fields; set only when the dialog returns DialogResult.OK.
        /// </summary>
        public MessageProfile TrafficProfile { get; private set; }

        #endregion

        #region Event Handling

        /// <summary>
        /// Validates every field in screen order and stops at the first bad one.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // The name is kept as typed, including any spaces around it. It is compared
            // case-sensitively, so only an exact match of FormMain.NoProfileString is refused.
            if (string.IsNullOrWhiteSpace(textName.Text) || textName.Text.Equals(FormMain.NoProfileString))
            {
                MessageBox.Show("Please enter a profile name.", "Invalid value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textName.Focus();
                return;
            }

            // All eight values are declared up front. They are read only after every ReadUInt call
            // has returned true, and by then each one has been set.
            uint smallSendsToUser, largeSendsToUser, smallSendsToList, largeSendsToList;
            uint maxMessageCount, localUsersToCreate, localListsToCreate, runForMinutes;
            // Because || short-circuits, the boxes after the first failing call are never read.
            // The call order here matches the tab order of the boxes.
            if (!FrmEditDirectoryProfile.ReadUInt(textSmallSendsToUserPerHour, labelSmallSendsToUserPerHour, out smallSendsToUser) ||
                !FrmEditDirectoryProfile.ReadUInt(textLargeSendsToUserPerHour, labelLargeSendsToUserPerHour, out largeSendsToUser) ||
                !FrmEditDirectoryProfile.ReadUInt(textSmallSendsToListPerHour, labelSmallSendsToListPerHour, out smallSendsToList) ||
                !FrmEditDirectoryProfile.ReadUInt(textLargeSendsToListPerHour, labelLargeSendsToListPerHour, out largeSendsToList) ||
                !FrmEditDirectoryProfile.ReadUInt(textMaxMessageCount, labelMaxMessageCount, out maxMessageCount) ||
                !FrmEditDirectoryProfile.ReadUInt(textLocalTargetUsersToCreate, labelLocalTargetUsersToCreate, out localUsersToCreate) ||
                !FrmEditDirectoryProfile.ReadUInt(textLocalTargetListsToCreate, labelLocalTargetListsToCreate, out localListsToCreate) ||
                !FrmEditDirectoryProfile.ReadUInt(textRunForMinutes, labelRunForMinutes, out runForMinutes))
            {
                // On a failed read the dialog stays open and TrafficProfile keeps its earlier
                // value.
                return;
            }

            // The profile is made from scratch, so a profile handed to the constructor is never
            // changed. The Name given here is the edited text or the read-only original.
            TrafficProfile = new MessageProfile
            {
                Name = textName.Text,
                SmallSendsToUserPerHour = smallSendsToUser,
                LargeSendsToUserPerHour = largeSendsToUser,
                SmallSendsToListPerHour = smallSendsToList,
                LargeSendsToListPerHour = largeSendsToList,
                MaxMessageCount = maxMessageCount,
                LocalTargetUsersToCreate = localUsersToCreate,
                LocalTargetListsToCreate = localListsToCreate,
                ClearUnaddressedMessagesMailbxAtStartup = checkClearUnaddressedMessagesMailbox.Checked,
                ClearLocalMailboxesAtStartup = checkClearLocalMailboxes.Checked,
                RunForMinutes = runForMinutes
            };
            // ShowDialog hands this value back to its caller. TrafficProfile is assigned just
            // above, so an OK result always comes with a profile.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The Escape key reaches this handler too, because buttonCancel is set as the form's
            // CancelButton.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Each label is declared next to its text box because ReadUInt is given both for every
        /// numeric field.
        /// </summary>
        private Label labelName;
        private TextBox textName;
        private Label labelSmallSendsToUserPerHour;
        private TextBox textSmallSendsToUserPerHour;
        private Label labelLargeSendsToUserPerHour;
        private TextBox textLargeSendsToUserPerHour;
        private Label labelSmallSendsToListPerHour;
        private TextBox textSmallSendsToListPerHour;
        private Label labelLargeSendsToListPerHour;
        private TextBox textLargeSendsToListPerHour;
        private Label labelMaxMessageCount;
        private TextBox textMaxMessageCount;
        private Label labelLocalTargetUsersToCreate;
        private TextBox textLocalTargetUsersToCreate;
        private Label labelLocalTargetListsToCreate;
        private TextBox textLocalTargetListsToCreate;
        private Label labelRunForMinutes;
        private TextBox textRunForMinutes;
        private CheckBox checkClearUnaddressedMessagesMailbox;
        private CheckBox checkClearLocalMailboxes;
        private Button buttonOk;
        private Button buttonCancel;

        /// <summary>
        /// The TabIndex values go 0 to 21 in screen order, top to bottom. AcceptButton links the
        /// Enter key to buttonOk_Click, so pressing Enter runs the same checks as clicking OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new Label();
            this.textName = new TextBox();
            this.labelSmallSendsToUserPerHour = new Label();
            this.textSmallSendsToUserPerHour = new TextBox();
            this.labelLargeSendsToUserPerHour = new Label();
            this.textLargeSendsToUserPerHour = new TextBox();
            this.labelSmallSendsToListPerHour = new Label();
            this.textSmallSendsToListPerHour = new TextBox();
            this.labelLargeSendsToListPerHour = new Label();
            this.textLargeSendsToListPerHour = new TextBox();
            this.labelMaxMessageCount = new Label();
            this.textMaxMessageCount = new TextBox();
            this.labelLocalTargetUsersToCreate = new Label();
            this.textLocalTargetUsersToCreate = new TextBox();
            this.labelLocalTargetListsToCreate = new Label();
            this.textLocalTargetListsToCreate = new TextBox();
            this.labelRunForMinutes = new Label();
            this.textRunForMinutes = new TextBox();
            this.checkClearUnaddressedMessagesMailbox = new CheckBox();
            this.checkClearLocalMailboxes = new CheckBox();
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
            // labelSmallSendsToUserPerHour
            // 
            this.labelSmallSendsToUserPerHour.AutoSize = true;
            this.labelSmallSendsToUserPerHour.Location = new Point(12, 41);
            this.labelSmallSendsToUserPerHour.Name = "labelSmallSendsToUserPerHour";
            this.labelSmallSendsToUserPerHour.TabIndex = 2;
            this.labelSmallSendsToUserPerHour.Text = "Small sends to user per hour:";
            // 
            // textSmallSendsToUserPerHour
            // 
            this.textSmallSendsToUserPerHour.Location = new Point(210, 38);
            this.textSmallSendsToUserPerHour.Name = "textSmallSendsToUserPerHour";
            this.textSmallSendsToUserPerHour.Size = new Size(70, 20);
            this.textSmallSendsToUserPerHour.TabIndex = 3;
            // 
            // labelLargeSendsToUserPerHour
            // 
            this.labelLargeSendsToUserPerHour.AutoSize = true;
            this.labelLargeSendsToUserPerHour.Location = new Point(12, 67);
            this.labelLargeSendsToUserPerHour.Name = "labelLargeSendsToUserPerHour";
            this.labelLargeSendsToUserPerHour.TabIndex = 4;
            this.labelLargeSendsToUserPerHour.Text = "Large sends to user per hour:";
            // 
            // textLargeSendsToUserPerHour
            // 
            this.textLargeSendsToUserPerHour.Location = new Point(210, 64);
            this.textLargeSendsToUserPerHour.Name = "textLargeSendsToUserPerHour";
            this.textLargeSendsToUserPerHour.Size = new Size(70, 20);
            this.textLargeSendsToUserPerHour.TabIndex = 5;
            // 
            // labelSmallSendsToListPerHour
            // 
            this.labelSmallSendsToListPerHour.AutoSize = true;
            this.labelSmallSendsToListPerHour.Location = new Point(12, 93);
            this.labelSmallSendsToListPerHour.Name = "labelSmallSendsToListPerHour";
            this.labelSmallSendsToListPerHour.TabIndex = 6;
            this.labelSmallSendsToListPerHour.Text = "Small sends to list per hour:";
            // 
            // textSmallSendsToListPerHour
            // 
            this.textSmallSendsToListPerHour.Location = new Point(210, 90);
            this.textSmallSendsToListPerHour.Name = "textSmallSendsToListPerHour";
            this.textSmallSendsToListPerHour.Size = new Size(70, 20);
            this.textSmallSendsToListPerHour.TabIndex = 7;
            // 
            // labelLargeSendsToListPerHour
            // 
            this.labelLargeSendsToListPerHour.AutoSize = true;
            this.labelLargeSendsToListPerHour.Location = new Point(12, 119);
            this.labelLargeSendsToListPerHour.Name = "labelLargeSendsToListPerHour";
            this.labelLargeSendsToListPerHour.TabIndex = 8;
            this.labelLargeSendsToListPerHour.Text = "Large sends to list per hour:";
            // 
            // textLargeSendsToListPerHour
            // 
            this.textLargeSendsToListPerHour.Location = new Point(210, 116);
            this.textLargeSendsToListPerHour.Name = "textLargeSendsToListPerHour";
            this.textLargeSendsToListPerHour.Size = new Size(70, 20);
            this.textLargeSendsToListPerHour.TabIndex = 9;
            // 
            // labelMaxMessageCount
            // 
            this.labelMaxMessageCount.AutoSize = true;
            this.labelMaxMessageCount.Location = new Point(12, 145);
            this.labelMaxMessageCount.Name = "labelMaxMessageCount";
            this.labelMaxMessageCount.TabIndex = 10;
            this.labelMaxMessageCount.Text = "Maximum message count:";
            // 
            // textMaxMessageCount
            // 
            this.textMaxMessageCount.Location = new Point(210, 142);
            this.textMaxMessageCount.Name = "textMaxMessageCount";
            this.textMaxMessageCount.Size = new Size(70, 20);
            this.textMaxMessageCount.TabIndex = 11;
            // 
            // labelLocalTargetUsersToCreate
            // 
            this.labelLocalTargetUsersToCreate.AutoSize = true;
            this.labelLocalTargetUsersToCreate.Location = new Point(12, 171);
            this.labelLocalTargetUsersToCreate.Name = "labelLocalTargetUsersToCreate";
            this.labelLocalTargetUsersToCreate.TabIndex = 12;
            this.labelLocalTargetUsersToCreate.Text = "Local target users to create:";
            // 
            // textLocalTargetUsersToCreate
            // 
            this.textLocalTargetUsersToCreate.Location = new Point(210, 168);
            this.textLocalTargetUsersToCreate.Name = "textLocalTargetUsersToCreate";
            this.textLocalTargetUsersToCreate.Size = new Size(70, 20);
            this.textLocalTargetUsersToCreate.TabIndex = 13;
            // 
            // labelLocalTargetListsToCreate
            // 
            this.labelLocalTargetListsToCreate.AutoSize = true;
            this.labelLocalTargetListsToCreate.Location = new Point(12, 197);
            this.labelLocalTargetListsToCreate.Name = "labelLocalTargetListsToCreate";
            this.labelLocalTargetListsToCreate.TabIndex = 14;
            this.labelLocalTargetListsToCreate.Text = "Local target lists to create:";
            // 
            // textLocalTargetListsToCreate
            // 
            this.textLocalTargetListsToCreate.Location = new Point(210, 194);
            this.textLocalTargetListsToCreate.Name = "textLocalTargetListsToCreate";
            this.textLocalTargetListsToCreate.Size = new Size(70, 20);
            this.textLocalTargetListsToCreate.TabIndex = 15;
            // 
            // labelRunForMinutes
            // 
            this.labelRunForMinutes.AutoSize = true;
            this.labelRunForMinutes.Location = new Point(12, 223);
            this.labelRunForMinutes.Name = "labelRunForMinutes";
            this.labelRunForMinutes.TabIndex = 16;
            this.labelRunForMinutes.Text = "Run for minutes (0 = no limit):";
            // 
            // textRunForMinutes
            // 
            this.textRunForMinutes.Location = new Point(210, 220);
            this.textRunForMinutes.Name = "textRunForMinutes";
            this.textRunForMinutes.Size = new Size(70, 20);
            this.textRunForMinutes.TabIndex = 17;
            // 
            // checkClearUnaddressedMessagesMailbox
            // 
            this.checkClearUnaddressedMessagesMailbox.AutoSize = true;
            this.checkClearUnaddressedMessagesMailbox.Location = new Point(12, 248);
            this.checkClearUnaddressedMessagesMailbox.Name = "checkClearUnaddressedMessagesMailbox";
            this.checkClearUnaddressedMessagesMailbox.TabIndex = 18;
            this.checkClearUnaddressedMessagesMailbox.Text = "Clear unaddressed messages mailbox at startup";
            this.checkClearUnaddressedMessagesMailbox.UseVisualStyleBackColor = true;
            // 
            // checkClearLocalMailboxes
            // 
            this.checkClearLocalMailboxes.AutoSize = true;
            this.checkClearLocalMailboxes.Location = new Point(12, 274);
            this.checkClearLocalMailboxes.Name = "checkClearLocalMailboxes";
            this.checkClearLocalMailboxes.TabIndex = 19;
            this.checkClearLocalMailboxes.Text = "Clear local mailboxes at startup";
            this.checkClearLocalMailboxes.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(330, 310);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(77, 26);
            this.buttonOk.TabIndex = 20;
            this.buttonOk.Text = "&OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(411, 310);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(77, 26);
            this.buttonCancel.TabIndex = 21;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FrmEditMessageProfile
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(500, 348);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.checkClearLocalMailboxes);
            this.Controls.Add(this.checkClearUnaddressedMessagesMailbox);
            this.Controls.Add(this.textRunForMinutes);
            this.Controls.Add(this.labelRunForMinutes);
            this.Controls.Add(this.textLocalTargetListsToCreate);
            this.Controls.Add(this.labelLocalTargetListsToCreate);
            this.Controls.Add(this.textLocalTargetUsersToCreate);
            this.Controls.Add(this.labelLocalTargetUsersToCreate);
            this.Controls.Add(this.textMaxMessageCount);
            this.Controls.Add(this.labelMaxMessageCount);
            this.Controls.Add(this.textLargeSendsToListPerHour);
            this.Controls.Add(this.labelLargeSendsToListPerHour);
            this.Controls.Add(this.textSmallSendsToListPerHour);
            this.Controls.Add(this.labelSmallSendsToListPerHour);
            this.Controls.Add(this.textLargeSendsToUserPerHour);
            this.Controls.Add(this.labelLargeSendsToUserPerHour);
            this.Controls.Add(this.textSmallSendsToUserPerHour);
            this.Controls.Add(this.labelSmallSendsToUserPerHour);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.labelName);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmEditMessageProfile";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
