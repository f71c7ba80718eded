/*
 * Runs the start-up login against the shared server object in GlobalItems and reports the outcome
 * through DialogResult. Clicking Login checks the fields, disables them and starts a background
 * login; the result comes back as a ConnectionStatusChange event, which is moved onto the UI
 * thread and then either closes the form or re-enables the fields. The form subscribes to that
 * event when it is built and unsubscribes when it closes. Main reads the dialog result to decide
 * whether to open the main window or exit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Calranex.Unity.Connection;
using Logger = Calranex.Utility.Logger;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// Start-up login window. Logs GlobalItems.CurrentConnectionServer into the server the user
    /// names and closes with DialogResult.OK once it is connected; a failed login leaves the
    /// window open for another try.
    /// </summary>
    public class RemoteLoginForm : Form
    {
        #region Fields

        /// <summary>
        /// Holds the form that Default returns; it is null before first use and again after that
        /// form closes.
        /// </summary>
        private static RemoteLoginForm _defaultInstance;

        #endregion

        #region Constructor Methods

        public RemoteLoginForm()
        {
            InitializeComponent();

            // Only the first form constructed becomes the default instance, as for FormMain.
            if (_defaultInstance == null)
                _defaultInstance = this;

            // The server object outlives this form, so this subscription must be undone in
            // RemoteLoginForm_FormClosed.
            GlobalItems.CurrentConnectionServer.ConnectionStatusChange += ConnectionServer_ConnectionStatusChange;
        }

        /// <summary>
        /// Accessor for the default instance of the login form, created on first access and
        /// cleared when that form closes.
        /// </summary>
        public static RemoteLoginForm Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new RemoteLoginForm();
                    // Only a form created here gets this handler, which is what clears the static
                    // reference.
                    _defaultInstance.FormClosed += DefaultInstanceFormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstanceFormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the reference makes the next Default access build a new form instead of
            // returning a disposed one.
            _defaultInstance = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Enables the input fields and the Login button while no login is in progress.
        /// </summary>
        private void SetInputEnabled(bool pEnabled)
        {
            textServerAddress.Enabled = pEnabled;
            textLoginName.Enabled = pEnabled;
            textPassword.Enabled = pEnabled;
            buttonLogin.Enabled = pEnabled;
            // The wait cursor shows whenever the inputs are locked, and clears once they are
            // unlocked again.
            UseWaitCursor = !pEnabled;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Starts a background login with the entered details; the address is passed both as the
        /// server name and as its IP address. The result arrives through ConnectionStatusChange.
        /// </summary>
        private void buttonLogin_Click(object sender, EventArgs e)
        {
            string serverAddress = textServerAddress.Text.Trim();
            string loginName = textLoginName.Text.Trim();
            // Only the address and login name are required; an empty password is passed on as it
            // is.
            if (serverAddress.Length == 0 || loginName.Length == 0)
            {
                labelStatus.Text = "Enter the server address and login name.";
                return;
            }

            // The inputs are locked before the call so a second click cannot start another login
            // while one is pending.
            SetInputEnabled(false);
            labelStatus.Text = "Logging in to " + serverAddress + "...";
            // The password is passed exactly as typed, without trimming, unlike the address and
            // login name.
            GlobalItems.CurrentConnectionServer.LoginDatabaseBackground(loginName, textPassword.Text, serverAddress,
                                                                        "", "", serverAddress);
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            // Main treats any result other than OK as a cancelled login, logs it and exits.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Raised on a background thread, so the work is moved to the UI thread first. Connected
        /// closes the form with OK and ConnectionFailed re-enables the fields for another try;
        /// Connecting (raised at once by the login call) leaves the "Logging in" text showing.
        /// </summary>
        private void ConnectionServer_ConnectionStatusChange(ConnectionServer pConnectionServer)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues this same method on the UI thread and returns at once, so the
                // background thread is never blocked by the form.
                BeginInvoke(new Action<ConnectionServer>(ConnectionServer_ConnectionStatusChange), pConnectionServer);
                return;
            }

            switch (pConnectionServer.DatabaseConnectionStatus)
            {
                case ConnectionStatus.Connected:
                    // Setting DialogResult before Close makes ShowDialog in Main return OK, which
                    // is the only path to the main window.
                    DialogResult = DialogResult.OK;
                    Close();
                    break;
                case ConnectionStatus.ConnectionFailed:
                    // Only the address and login name are logged; the password is not.
                    Logger.Log("(error) login failed to server " + textServerAddress.Text.Trim() + " as " +
                               textLoginName.Text.Trim());
                    labelStatus.Text = "Login failed - check the details and try again.";
                    SetInputEnabled(true);
                    break;
            }
        }

        /// <summary>
        /// Stops listening to the shared server object so later status changes do not reach a
        /// closed form.
        /// </summary>
        private void RemoteLoginForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            GlobalItems.CurrentConnectionServer.ConnectionStatusChange -= ConnectionServer_ConnectionStatusChange;
        }

        #endregion

        #region Windows Form Designer generated code

        private Label labelServerAddress;
        private TextBox textServerAddress;
        private Label labelLoginName;
        private TextBox textLoginName;
        private Label labelPassword;
        private TextBox textPassword;
        private Label labelStatus;
        private Button buttonLogin;
        private Button buttonExit;

        private void InitializeComponent()
        {
            this.labelServerAddress = new Label();
            this.textServerAddress = new TextBox();
            this.labelLoginName = new Label();
            this.textLoginName = new TextBox();
            this.labelPassword = new Label();
            this.textPassword = new TextBox();
            this.labelStatus = new Label();
            this.buttonLogin = new Button();
            this.buttonExit = new Button();
            this.SuspendLayout();
            // 
            // labelServerAddress
            // 
            this.labelServerAddress.AutoSize = true;
            this.labelServerAddress.Location = new Point(12, 15);
            this.labelServerAddress.Name = "labelServerAddress";
            this.labelServerAddress.TabIndex = 0;
            this.labelServerAddress.Text = "Server (name or IP):";
            // 
            // textServerAddress
            // 
            this.textServerAddress.Location = new Point(130, 12);
            this.textServerAddress.Name = "textServerAddress";
            this.textServerAddress.Size = new Size(200, 20);
            this.textServerAddress.TabIndex = 1;
            // 
            // labelLoginName
            // 
            this.labelLoginName.AutoSize = true;
            this.labelLoginName.Location = new Point(12, 41);
            this.labelLoginName.Name = "labelLoginName";
            this.labelLoginName.TabIndex = 2;
            this.labelLoginName.Text = "Login name:";
            // 
            // textLoginName
            // 
            this.textLoginName.Location = new Point(130, 38);
            this.textLoginName.Name = "textLoginName";
            this.textLoginName.Size = new Size(200, 20);
            this.textLoginName.TabIndex = 3;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(12, 67);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.TabIndex = 4;
            this.labelPassword.Text = "Password:";
            // 
            // textPassword
            // 
            this.textPassword.Location = new Point(130, 64);
            this.textPassword.Name = "textPassword";
            this.textPassword.PasswordChar = '*';
            this.textPassword.Size = new Size(200, 20);
            this.textPassword.TabIndex = 5;
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new Point(12, 94);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(318, 18);
            this.labelStatus.TabIndex = 6;
            // 
            // buttonLogin
            // 
            this.buttonLogin.Location = new Point(170, 118);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new Size(77, 26);
            this.buttonLogin.TabIndex = 7;
            this.buttonLogin.Text = "&Login";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new EventHandler(this.buttonLogin_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Location = new Point(253, 118);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new Size(77, 26);
            this.buttonExit.TabIndex = 8;
            this.buttonExit.Text = "E&xit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new EventHandler(this.buttonExit_Click);
            // 
            // RemoteLoginForm
            // 
            this.AcceptButton = this.buttonLogin;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonExit;
            this.ClientSize = new Size(342, 156);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.textPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textLoginName);
            this.Controls.Add(this.labelLoginName);
            this.Controls.Add(this.textServerAddress);
            this.Controls.Add(this.labelServerAddress);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoteLoginForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Server Login";
            this.FormClosed += new FormClosedEventHandler(this.RemoteLoginForm_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
