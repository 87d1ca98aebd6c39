/*
 * Mirrors the configuration's flags in check boxes, writes them back and saves them on Apply, and
 * shows the login state and the exclude list. On Load it fills the boxes, the status line and the
 * list. OK and Apply both go through Apply, which returns false after showing the error, so OK
 * closes only after a successful save. Cancel writes nothing back, but changes saved earlier with
 * Apply stay saved.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;

namespace DormeNo
{
    /// <summary>
    /// The add-in's "CB Properties": enable the add-in, log in automatically, work offline, which
    /// mail is filed automatically, the exclude list, and logging in or out. Apply saves.
    /// </summary>
    public class PropertiesForm : Form
    {
        private readonly MesaConfiguration configuration;
        private readonly CheckBox chkEnabled = new CheckBox { Text = "Enable add-in" };
        private readonly CheckBox chkAutoLogin = new CheckBox { Text = "Log in automatically" };
        private readonly CheckBox chkWorkOffline = new CheckBox { Text = "Work offline" };
        private readonly CheckBox chkIncoming = new CheckBox { Text = "File incoming mail" };
        private readonly CheckBox chkIncomingCC = new CheckBox { Text = "Link incoming CC recipients" };
        private readonly CheckBox chkOutgoing = new CheckBox { Text = "File outgoing mail" };
        private readonly CheckBox chkOutgoingCC = new CheckBox { Text = "Link outgoing CC recipients" };
        private readonly CheckBox chkOutgoingBCC = new CheckBox { Text = "Link outgoing BCC recipients" };
        private readonly Label lblStatus = new Label();
        private readonly MesaExcludeListCtrl excludeList = new MesaExcludeListCtrl();

        public PropertiesForm(MesaConfiguration configuration)
        {
            this.configuration = configuration;
            // The array order sets the stacking: box i sits at y 12 + 24i, so the eighth box lands
            // at 180, above the status label at 210.
            CheckBox[] boxes = { chkEnabled, chkAutoLogin, chkWorkOffline, chkIncoming, chkIncomingCC, chkOutgoing, chkOutgoingCC, chkOutgoingBCC };
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].Location = new Point(12, 12 + i * 24);
                boxes[i].Size = new Size(220, 22);
                this.Controls.Add(boxes[i]);
            }
            lblStatus.Location = new Point(12, 210);
            lblStatus.Size = new Size(220, 20);
            this.Controls.Add(lblStatus);

            Button login = new Button { Text = "Login", Location = new Point(12, 236) };
            Button logout = new Button { Text = "Logout", Location = new Point(93, 236) };
            login.Click += (sender, e) =>
            {
                // Login saves the settings on screen first, and it prompts only when that save
                // worked. The status refresh runs either way.
                if (Apply()) configuration.CrmHelp.PromptLogin(false);
                ShowState();
                // The exclude list shown at Load was the logged-out one: show the user's own.
                excludeList.NeedToLoadList = true;
                excludeList.FillExcludeList();
            };
            // Logout refreshes only the status line; the exclude list shown stays as it is.
            logout.Click += (sender, e) => { configuration.CrmHelp.Logout(); ShowState(); };
            this.Controls.Add(login);
            this.Controls.Add(logout);

            excludeList.Location = new Point(240, 12);
            excludeList.Size = new Size(530, 335);
            excludeList.SetCurrentConfiguration(configuration);
            this.Controls.Add(excludeList);

            Button ok = new Button { Text = "OK", Location = new Point(533, 361) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(614, 361) };
            Button apply = new Button { Text = "Apply", Location = new Point(695, 361) };
            // The dialog result and close happen only when Apply returns true.
            ok.Click += (sender, e) => { if (Apply()) { this.DialogResult = DialogResult.OK; this.Close(); } };
            apply.Click += (sender, e) => Apply();
            this.Controls.Add(ok);
            this.Controls.Add(cancel);
            this.Controls.Add(apply);
            this.CancelButton = cancel;

            this.Text = "Torlaro Properties";
            this.ClientSize = new Size(782, 396);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            // Values are read when the form is shown rather than when it is built.
            this.Load += (sender, e) => { ShowSettings(); ShowState(); excludeList.FillExcludeList(); };
        }

        private void ShowSettings()
        {
            chkEnabled.Checked = configuration.EnabledAddIn;
            chkAutoLogin.Checked = configuration.AutoLogin;
            chkWorkOffline.Checked = configuration.WorkOffline;
            chkIncoming.Checked = configuration.AutoAttachIncoming;
            chkIncomingCC.Checked = configuration.AutoAttachIncomingCC;
            chkOutgoing.Checked = configuration.AutoAttachOutgoing;
            chkOutgoingCC.Checked = configuration.AutoAttachOutgoingCC;
            chkOutgoingBCC.Checked = configuration.AutoAttachOutgoingBCC;
        }

        private void ShowState()
        {
            // The server name is appended only in the logged-in text.
            lblStatus.Text = configuration.CrmHelp.LoggedIn() ? "Logged in to " + configuration.ConnectionAvailableServer : "Not logged in";
        }

        private bool Apply()
        {
            try
            {
                // Every flag is copied from its box before the single SaveSettings call, so a save
                // writes them all together.
                configuration.EnabledAddIn = chkEnabled.Checked;
                configuration.AutoLogin = chkAutoLogin.Checked;
                configuration.WorkOffline = chkWorkOffline.Checked;
                configuration.AutoAttachIncoming = chkIncoming.Checked;
                configuration.AutoAttachIncomingCC = chkIncomingCC.Checked;
                configuration.AutoAttachOutgoing = chkOutgoing.Checked;
                configuration.AutoAttachOutgoingCC = chkOutgoingCC.Checked;
                configuration.AutoAttachOutgoingBCC = chkOutgoingBCC.Checked;
                configuration.SaveSettings();
                // The exclude list is sent only while logged in; otherwise only the local settings
                // are saved.
                if (configuration.CrmHelp.LoggedIn())
                    excludeList.UpdateExcludeList();
                return true;
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                configuration.ShowErrMsg("Unable to save the Torlaro properties.\r\n\r\nReason: " + ex.Message);
                // False tells OK and Login not to go on.
                return false;
            }
        }
    }
}
