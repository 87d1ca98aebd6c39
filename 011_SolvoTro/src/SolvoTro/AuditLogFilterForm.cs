/*
 * Dialog that lets the user choose the user and date range an audit log grid is filtered by.
 * Initialize creates an AuditLogFilterPresenter over this form, and the presenter calls back into
 * LoadUsersList, LoadFilter and, when rights are lacking, RestrictUserFilter to fill the controls.
 * GetFilter reads the combo box and date selector back into a new AuditLogFilter. Clicking OK
 * makes the presenter read that filter and save it. Initialize must run before the Filter
 * property, the OK button or LoadUsersList are used, because they all go through _presenter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
    public class AuditLogFilterForm : Form, IAuditLogFilterView
    {
        #region Declarations

        private MesaApiUi _mesaApiUi;
        private AuditLogFilterPresenter _presenter;
        private Label lblDateRange;
        private DateSelectorCtrl2 dateRange;
        private Button btnCancel;
        private Button btnOK;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cbxUsers;
        private Label lblUser;
        private NameGuidType _selectedUser = NameGuidType.Empty;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructors

        public AuditLogFilterForm()
        {
            InitializeComponent();
        }

        #endregion

        #region IAuditLogFilterView Members

        public void Initialize(object mesaApi, string gridID)
        {
            // The cast yields null when the object is not a MesaApiUi; the presenter makes the
            // same cast on its own.
            _mesaApiUi = mesaApi as MesaApiUi;
            
            _presenter = new AuditLogFilterPresenter(this);
            _presenter.Initialize(mesaApi, gridID);
        }

        /// <summary>
        /// Each read asks the presenter, which rebuilds the filter from the current control state.
        /// </summary>
        public AuditLogFilter Filter
        {
            get
            {
                return _presenter.Filter;
            }
        }

        public AuditLogFilter GetFilter()
        {
            AuditLogFilter filter = new AuditLogFilter();

            //set user filter
            if (cbxUsers.SelectedItem != null && cbxUsers.SelectedItem.Tag != null)
            {
                // Each combo item's Tag holds the Role it stands for, including a blank Role on
                // the <Any user> item. The selected role's RoleId becomes the user filter; with no
                // selection the new filter's default user is kept.
                Role user = cbxUsers.SelectedItem.Tag as Role;
                if (user != null)
                {
                    filter.User = user.RoleId;
                }
            }

            //set date range
            filter.DateRange = dateRange.CurrentDateRange;
            // Only the fields for the chosen range kind are copied. DateRange expects both dates
            // to be set on the control.
            if (filter.DateRange == DateRange.DateRange)
            {
                filter.StartDate = dateRange.StartDate.Value;
                filter.EndDate = dateRange.EndDate.Value;
            }
            else if (filter.DateRange == DateRange.Custom)
            {
                filter.CustomDateDirection = dateRange.CustomDateDirection;
                filter.CustomDateUnit = dateRange.CustomDateUnit;
                filter.CustomDateAmount = dateRange.CustomDateAmount;
            }

            return filter;
        }

        public void LoadUsersList(List<Role> users)
        {
            // A fresh image list holds one image under the key "User", and every item below refers
            // to it by that key.
            cbxUsers.ImageList = new ImageList();
            cbxUsers.ImageList.Images.Add("User", _presenter.UserImage);
            
            //Add the <Any user> item
            Role workingUser = new Role();
            
            // The first item uses Guid.Empty as its data value, so a filter whose User is
            // Guid.Empty selects it when LoadFilter sets cbxUsers.Value.
            Infragistics.Win.ValueListItem item = cbxUsers.Items.Add(Guid.Empty, "<Any user>");
            item.Tag = workingUser;
            item.Appearance.Image = "User";
            
            for (int i = 0; i < users.Count; i++)
            {
                workingUser = users[i];
                // Each role's RoleId is the item's data value, which is what LoadFilter and
                // RestrictUserFilter match against.
                item = cbxUsers.Items.Add(workingUser.RoleId, workingUser.Name);
                item.Tag = workingUser;
                item.Appearance.Image = "User";
            }

            cbxUsers.SelectedIndex = 0;//Select the first item
        }

        public void LoadFilter(AuditLogFilter filter)
        {
            // Mirrors GetFilter: only the fields that belong to the filter's range kind are pushed
            // to the date selector.
            dateRange.CurrentDateRange = filter.DateRange;
            if (filter.DateRange == DateRange.DateRange)
            {
                dateRange.StartDate = filter.StartDate;
                dateRange.EndDate = filter.EndDate;
            }
            else if (filter.DateRange == DateRange.Custom)
            {
                dateRange.CustomDateDirection = filter.CustomDateDirection;
                dateRange.CustomDateAmount = filter.CustomDateAmount;
                dateRange.CustomDateUnit = filter.CustomDateUnit;
            }
            
            // Selects the item whose data value equals the saved user id, so the users list must
            // already be loaded; the presenter loads it first.
            cbxUsers.Value = filter.User;
        }

        public void RestrictUserFilter(Guid userId)
        {
            // Locks the combo box on the given user so the filter cannot be widened to other
            // users.
            cbxUsers.Value = userId;
            cbxUsers.Enabled = false;
        }

        #endregion

        #region Event Handlers

        private void OnOK(object sender, EventArgs e)
        {
            // The button's DialogResult of OK closes the dialog; this handler saves the filter
            // that the controls currently show.
            _presenter.SaveFilter();
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. btnCancel is also the form's CancelButton, so Escape closes the dialog
        /// as Cancel, and the date selector is set to refuse future ranges and wildcards.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDateRange = new Label();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.cbxUsers = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.lblUser = new Label();
            this.dateRange = new DateSelectorCtrl2();
            ((System.ComponentModel.ISupportInitialize)(this.cbxUsers)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDateRange
            // 
            this.lblDateRange.AutoSize = true;
            this.lblDateRange.Location = new Point(18, 73);
            this.lblDateRange.Name = "lblDateRange";
            this.lblDateRange.Size = new Size(68, 13);
            this.lblDateRange.TabIndex = 2;
            this.lblDateRange.Text = "&Date Range:";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(283, 133);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(202, 133);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.OnOK);
            // 
            // cbxUsers
            // 
            this.cbxUsers.Anchor = AnchorStyles.Bottom;
            this.cbxUsers.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this.cbxUsers.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.cbxUsers.Location = new Point(92, 28);
            this.cbxUsers.Name = "cbxUsers";
            this.cbxUsers.Size = new Size(185, 21);
            this.cbxUsers.TabIndex = 1;
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.Location = new Point(19, 30);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new Size(32, 13);
            this.lblUser.TabIndex = 0;
            this.lblUser.Text = "&User:";
            // 
            // dateRange
            // 
            this.dateRange.AllowFutureDateRanges = false;
            this.dateRange.AllowWildcard = false;
            this.dateRange.Anchor = AnchorStyles.None;
            this.dateRange.BackColor = Color.Transparent;
            this.dateRange.Location = new Point(92, 70);
            this.dateRange.Name = "dateRange";
            this.dateRange.ShowDateRange = false;
            this.dateRange.Size = new Size(185, 21);
            this.dateRange.TabIndex = 3;
            // 
            // AuditLogFilterForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(370, 168);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.cbxUsers);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblDateRange);
            this.Controls.Add(this.dateRange);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuditLogFilterForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Filter";
            ((System.ComponentModel.ISupportInitialize)(this.cbxUsers)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
