/*
 * Collects the server, user name, password and save-password choice without logging in itself.
 * ListAvailableServers fills the server box and checkbox from ClientConfig. Picking a server fills
 * in the credentials stored for it. OK closes the dialog only when a server and user name were
 * entered. The caller then reads the values through the properties, which trim the server and user
 * name but not the password.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mesa.Config;

namespace Mesa
{
    /// <summary>
    /// The login dialog of the desktop client and the Outlook add-in: the server (from the
    /// ClientConfig server list, or a new address typed in), user name, password and whether the
    /// password is saved. The caller logs in with the values read after OK.
    /// </summary>
    public class LoginForm : Form
    {
        private readonly ComboBox cboServer = new ComboBox();
        private readonly TextBox txtUserName = new TextBox();
        private readonly TextBox txtPassword = new TextBox();
        private readonly CheckBox chkSavePassword = new CheckBox();
        /// <summary>
        /// Hidden unless ShowReConnectMsg is set.
        /// </summary>
        private readonly Label lblReconnect = new Label();
        private readonly Label lblVersion = new Label();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public LoginForm()
        {
            Text = "Log In";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(340, 200);
            lblReconnect.Text = "The connection to the server was lost. Log in again to reconnect.";
            lblReconnect.SetBounds(12, 8, 316, 28);
            lblReconnect.ForeColor = Color.DarkRed;
            lblReconnect.Visible = false;
            Controls.Add(new Label { Text = "Server:", AutoSize = true, Location = new Point(12, 45) });
            // The box keeps the default editable style, so an address not in the list can be typed
            // and is read back through cboServer.Text.
            cboServer.SetBounds(100, 42, 228, 21);
            cboServer.SelectedIndexChanged += OnServerChanged;
            Controls.Add(new Label { Text = "User name:", AutoSize = true, Location = new Point(12, 75) });
            txtUserName.SetBounds(100, 72, 228, 20);
            Controls.Add(new Label { Text = "Password:", AutoSize = true, Location = new Point(12, 105) });
            txtPassword.SetBounds(100, 102, 228, 20);
            txtPassword.UseSystemPasswordChar = true;
            chkSavePassword.Text = "Save password";
            chkSavePassword.SetBounds(100, 130, 228, 20);
            lblVersion.SetBounds(12, 172, 160, 16);
            lblVersion.ForeColor = SystemColors.GrayText;
            btnOK.Text = "Log In";
            btnOK.SetBounds(172, 165, 75, 23);
            btnOK.Click += OnOK;
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(253, 165, 75, 23);
            Controls.AddRange(new Control[] { lblReconnect, cboServer, txtUserName, txtPassword, chkSavePassword, lblVersion, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>Fills the server list from the client configuration, last server first.</summary>
        public void ListAvailableServers()
        {
            ClientConfig config = ClientConfig.Instance;
            cboServer.Items.Clear();
            foreach (CbServerInfo server in config.ServerList)
            {
                // Servers without a friendly name are left out, since servers are listed and
                // looked up only by that name.
                if (!string.IsNullOrEmpty(server.FriendlyName))
                    cboServer.Items.Add(server.FriendlyName);
            }
            SavePassword = config.SavePassword;
            // LastServerConnected wins; LastOutlookServer is the fallback when it is empty.
            string last = string.IsNullOrEmpty(config.LastServerConnected) ? config.LastOutlookServer : config.LastServerConnected;
            // A last server missing from the list falls back to the first entry. Either selection
            // moves the index off -1 after the Clear, so SelectedIndexChanged fills in the stored
            // credentials.
            if (!string.IsNullOrEmpty(last) && cboServer.Items.Contains(last))
                cboServer.SelectedItem = last;
            else if (cboServer.Items.Count > 0)
                cboServer.SelectedIndex = 0;
        }

        private void OnServerChanged(object sender, EventArgs e)
        {
            CbServerInfo server = ClientConfig.Instance.GetServerByName(cboServer.Text);
            if (server == null)
                return;
            // Stored values replace the boxes only when non-empty, so a server with no saved
            // password keeps whatever was typed.
            if (!string.IsNullOrEmpty(server.UserName))
                txtUserName.Text = server.UserName;
            if (!string.IsNullOrEmpty(server.Password))
                txtPassword.Text = server.Password;
        }

        private void OnOK(object sender, EventArgs e)
        {
            // Whitespace-only entries count as empty; the password may be blank.
            if (cboServer.Text.Trim().Length == 0 || txtUserName.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Enter the server and your user name.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Only this path sets OK; Cancel and the close box leave the result as Cancel.
            DialogResult = DialogResult.OK;
            Close();
        }

        public string AvailableServer
        {
            get { return cboServer.Text.Trim(); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                // An address not yet listed is added before it is selected, so repeated sets do
                // not add it twice.
                if (!cboServer.Items.Contains(value))
                    cboServer.Items.Add(value);
                cboServer.SelectedItem = value;
            }
        }

        public string UserName
        {
            get { return txtUserName.Text.Trim(); }
            set { txtUserName.Text = value; }
        }

        public string UserPassword
        {
            // Returned untrimmed, unlike the server and user name.
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }

        public bool SavePassword
        {
            get { return chkSavePassword.Checked; }
            set { chkSavePassword.Checked = value; }
        }

        public bool ShowReConnectMsg
        {
            get { return lblReconnect.Visible; }
            set { lblReconnect.Visible = value; }
        }

        public string VersionInfo
        {
            get { return lblVersion.Text; }
            set { lblVersion.Text = value; }
        }
    }
}
