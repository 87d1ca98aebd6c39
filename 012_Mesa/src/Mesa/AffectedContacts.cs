/*
 * Shows a dialog in which the user checks which related contacts a change should apply to, and
 * hands the choice back to the caller through properties. The caller passes a data set whose first
 * table has objectid and name columns, then shows the form. On load, the header text is built from
 * schema names, and each row becomes a checked-list entry, with the current contact placed first
 * and checked. On OK, AffectContacts picks the outcome: nothing checked cancels the dialog,
 * everything checked sets AllChecked and creates no new object, and a partial selection creates a
 * new object through the API and fills ContactsToAffect.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web.UI.WebControls;
using System.Windows.Forms;

using Domain;
using Infragistics.Win.Misc;
using MesaApi;
using MesaUtilities;

namespace Mesa
{
	/// <summary>
	/// Lets the user choose the related contacts a change should be applied to.
	/// </summary>
	public class AffectedContacts : Form
	{
		private MesaApiUi mesaApiUI;
        private DataTable dtRelatedContacts;
        private string objectName;
        private int objectType;
        private int subType;
        private Guid mesaObject;
        private Guid companyId;
        /// <summary>
        /// Reset on every OK press; a caller can also set it through AllChecked before the form
        /// loads, so that every entry starts checked.
        /// </summary>
        private bool allChecked = false;
        /// <summary>
        /// Stays null unless OK ends on the partial-selection path with no API error text, so
        /// callers should look at AllChecked first.
        /// </summary>
        private List<Guid> lstAffectedContacts;
        /// <summary>
        /// Guid.Empty until the constructor or CurrentContact sets it; a row whose objectid matches
        /// it is listed at the top and pre-checked.
        /// </summary>
        private Guid singleContactPreChecked = Guid.Empty;
        private UltraButton ultraBtnSelectAll;
        private UltraButton ultraBtnSelectNone;
        private UltraButton ultraBtnOK;
        private UltraButton ultraBtnCancel;
        private CheckedListBox clbContacts;
        private UltraLabel ultraLabel1;

        /// <summary>
        /// The header's schema lookups go through this shared request manager instance.
        /// </summary>
        private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;

        private System.ComponentModel.Container components = null;
       
        public AffectedContacts(DataSet dsRelatedContacts, MesaApiUi mesaApiUi, string objectName, int objectType, int subType, Guid companyId, Guid currentContact)
        {
            InitializeComponent();

            //Attach the API to this dialog
            this.mesaApiUI = mesaApiUi;
            this.objectName = objectName;
            this.subType = subType;
            this.companyId = companyId;
            this.objectType = objectType;
            this.singleContactPreChecked = currentContact;

            // With a null data set the table stays null, and the Load handler shows a message and
            // closes the form; only the first table is ever read.
            if (dsRelatedContacts != null)
            {
                dtRelatedContacts = dsRelatedContacts.Tables[0];
            }
        }

        /// <summary>
        /// Load the related contacts into the list box
        /// </summary>
        public void LoadRelatedContacts()
        {
            Guid objectId = Guid.Empty;
            string name = string.Empty;
            ListItem listItem = null;
            // Every row needs a Guid objectid and a name column; a DBNull or non-Guid objectid
            // makes the cast throw.
            foreach (DataRow dr in dtRelatedContacts.Rows)
            {
                objectId = (Guid)dr["objectid"];
                name = dr["name"].ToString();

                // The contact Guid is stored as the item value so AffectContacts can parse it
                // back; the list shows the name because ListItem.ToString returns its text.
                listItem = new ListItem(name, objectId.ToString());

                if (objectId == CurrentContact)
                {
                    // Only index 0 is checked here, so the current contact both starts checked and
                    // sits at the top of the list.
                    clbContacts.Items.Insert(0, listItem);
                    clbContacts.SetItemChecked(0, true);
                }
                else
                {
                    clbContacts.Items.Add(listItem);
                }
            }
        }

        /// <summary>
        /// Mesa object the caller must associate with the Related contact entries
        /// </summary>
        public Guid MesaObjectCreated
        {
            get
            {
                // Guid.Empty when every contact was checked; otherwise it is the id
                // CreateNewObject left in its ref argument, which is set even when the API returns
                // error text.
                return mesaObject;
            }
        }

        /// <summary>
        /// Hit the OK button
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string response = AffectContacts();

            // An empty response closes the dialog, with OK unless it was already cancelled. Any text is shown to the user,
            // and the dialog stays open so they can retry.
            if (response.Length == 0)
            {
                // Only AffectContacts sets Cancel, when nothing is checked, and it has already
                // closed the form by then, so that result is kept instead of being replaced with
                // OK.
                if (DialogResult != DialogResult.Cancel) DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                MesaUtils.ShowInfoMsg(response);
            }
        }

        /// <summary>
        /// Affect Contacts if required.   Then return a string list of the input fields that should be changed.
        /// </summary>
        private string AffectContacts()
        {
            // Cleared first so that a value from the caller or from an earlier OK press cannot
            // survive a partial selection.
            allChecked = false;

            string strInput = string.Empty;

            // A fresh id is offered to the API by ref, so whatever value CreateNewObject leaves
            // there becomes mesaObject.
            Guid objectId = Guid.NewGuid();

            // if nothing is checked --return
            if (clbContacts.CheckedItems.Count == 0)
            {
                // same as hitting the cancel button
                Cancel();
                return string.Empty;
            }

            // if everything is checked -- then return -- this changes everyone on the contact record!!!
            if (clbContacts.CheckedItems.Count == clbContacts.Items.Count)
            {
                // For example, with three contacts listed and all three checked, this branch runs
                // and no object is created; with two of the three checked, the else branch creates
                // one.
                allChecked = true;

                // no need to create a new object
                mesaObject = Guid.Empty;
                return string.Empty;
            }
            else
            {
                //--call Create Object
                strInput = mesaApiUI.CreateNewObject(objectType, ref this.objectName, ref objectId, subType);
                
                mesaObject = objectId;

                // A non-empty string from the API is returned before any contacts are collected,
                // so btnOK_Click shows it, the dialog stays open, and lstAffectedContacts keeps
                // its previous value.
                if (strInput.Length > 0)
                {
                    return strInput;
                }

                // A new list on each successful pass replaces any earlier result.
                lstAffectedContacts = new List<Guid>();

                // now collect all the checked-off items
                for (int i = 0; i < clbContacts.Items.Count; i++)
                {
                    if (clbContacts.GetItemChecked(i))
                    {
                        ListItem listItem = clbContacts.Items[i] as ListItem;
                        
                        if (listItem != null)
                        {
                            // Parses back the Guid string stored as the item value in
                            // LoadRelatedContacts.
                            Guid contactId = new Guid(listItem.Value);

                            lstAffectedContacts.Add(contactId);
                        }
                    }
                }
                return strInput;
            }
        }

        /// <summary>
        /// Holds the checked contacts in list order, so the current contact comes first when it is
        /// checked.
        /// </summary>
        public List<Guid> ContactsToAffect
        {
            get
            {
                return lstAffectedContacts;
            }
        }

        public bool AllChecked
        {
            get
            {
                return allChecked;
            }
            set
            {
                allChecked = value;
            }
        }

        /// <summary>
        /// Changing it after construction affects the list only if that happens before the form
        /// loads.
        /// </summary>
        public Guid CurrentContact
        {
            set { singleContactPreChecked = value; }
            get { return singleContactPreChecked; }
        }

        /// <summary>
        /// Called when the Dialog is loaded
        /// </summary>
        private void AffectedContacts_Load(object sender, EventArgs e)
        {
            // A missing API object sets the Cancel result and closes the dialog.
            if (mesaApiUI == null) Cancel();
            if (dtRelatedContacts == null)
            {
                MesaUtils.ShowInfoMsg("Failed to get related contacts");
                Close();
                return;
            }

            // The header is built before the list is filled and makes two schema requests through
            // the request manager.
            BuildHeaderString();

            //Fill in the Checkbox list with all the related contacts
            LoadRelatedContacts();  

            // When a caller set AllChecked before showing the form, every entry is checked, not
            // just the current contact.
            if (allChecked)
            {
                ChangeAllContactsStatus(allChecked);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }

        private void Cancel()
        {
            // Setting DialogResult before closing lets btnOK_Click see the cancel and keep it.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Change the check box status of all items in the list
        /// </summary>
        /// <param name="check"></param>
        private void ChangeAllContactsStatus(bool check)
        {
            for (int i = 0; i < clbContacts.Items.Count; i++)
            {
                clbContacts.SetItemChecked(i, check);
            }
        }

        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            SelectNone();
        }

        /// <summary>
        /// Check all the items in the Checkbox list
        /// </summary>
        private void SelectAll()
        {
            ChangeAllContactsStatus(true);
        }

        /// <summary>
        /// Uncheck all the items in the Checkbox list
        /// </summary>
        private void SelectNone()
        {
            ChangeAllContactsStatus(false);
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        private void BuildHeaderString()
        {
            //get the object type for the company and the object type we are talking about here and 
            //build the header string
            //1st, get the "object" name
            SchemaObject[] storageTypes = _requestManager.GetObjectTypeList(true, new int[] { CompanyFields.ObjectType });

            // Only the first schema object returned by each lookup is used: the company type's
            // Name and the edited type's SingularName, both lowercased for the sentence.
            string singularCompany = storageTypes[0].Name.ToLower();

            //get the singular name of the object we are talking about
            SchemaObject[] objectTypes = _requestManager.GetObjectTypeList(false, new int[] { objectType });
            string singularObject = objectTypes[0].SingularName.ToLower();

            // The label is rewritten only when an API object exists; otherwise the designer's
            // default text stays.
            if(mesaApiUI != null)
                ultraLabel1.Text = string.Format("The {0} you have modified is currently being used by the following {1}. Select the {1} you want to have this change applied to.  If you " +
                                                    "do not select all {1} below, a new {0} will be created for the {1} you select. "
                                                    ,singularObject, singularCompany);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ultraBtnSelectAll = new Infragistics.Win.Misc.UltraButton();
            this.ultraBtnSelectNone = new Infragistics.Win.Misc.UltraButton();
            this.ultraBtnOK = new Infragistics.Win.Misc.UltraButton();
            this.ultraBtnCancel = new Infragistics.Win.Misc.UltraButton();
            this.clbContacts = new System.Windows.Forms.CheckedListBox();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.SuspendLayout();
            // 
            // ultraBtnSelectAll
            // 
            this.ultraBtnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ultraBtnSelectAll.Location = new System.Drawing.Point(15, 293);
            this.ultraBtnSelectAll.Name = "ultraBtnSelectAll";
            this.ultraBtnSelectAll.Size = new System.Drawing.Size(90, 23);
            this.ultraBtnSelectAll.TabIndex = 2;
            this.ultraBtnSelectAll.Text = "Select All";
            this.ultraBtnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // ultraBtnSelectNone
            // 
            this.ultraBtnSelectNone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ultraBtnSelectNone.Location = new System.Drawing.Point(113, 293);
            this.ultraBtnSelectNone.Name = "ultraBtnSelectNone";
            this.ultraBtnSelectNone.Size = new System.Drawing.Size(90, 23);
            this.ultraBtnSelectNone.TabIndex = 3;
            this.ultraBtnSelectNone.Text = "Select None";
            this.ultraBtnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
            // 
            // ultraBtnOK
            // 
            this.ultraBtnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraBtnOK.Location = new System.Drawing.Point(174, 341);
            this.ultraBtnOK.Name = "ultraBtnOK";
            this.ultraBtnOK.Size = new System.Drawing.Size(75, 23);
            this.ultraBtnOK.TabIndex = 4;
            this.ultraBtnOK.Text = "OK";
            this.ultraBtnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // ultraBtnCancel
            // 
            this.ultraBtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ultraBtnCancel.Location = new System.Drawing.Point(255, 341);
            this.ultraBtnCancel.Name = "ultraBtnCancel";
            this.ultraBtnCancel.Size = new System.Drawing.Size(75, 23);
            this.ultraBtnCancel.TabIndex = 5;
            this.ultraBtnCancel.Text = "Cancel";
            this.ultraBtnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // clbContacts
            // 
            this.clbContacts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.clbContacts.CheckOnClick = true;
            this.clbContacts.Location = new System.Drawing.Point(12, 92);
            this.clbContacts.Name = "clbContacts";
            this.clbContacts.Size = new System.Drawing.Size(318, 184);
            this.clbContacts.TabIndex = 1;
            this.clbContacts.ThreeDCheckBoxes = true;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraLabel1.Location = new System.Drawing.Point(12, 12);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(318, 95);
            this.ultraLabel1.TabIndex = 0;
            this.ultraLabel1.Text = "Changes to this field affect the following.  Check those you wish to have the cha" +
                "nge applied to. ";
            // 
            // AffectedContacts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(342, 376);
            this.Controls.Add(this.ultraBtnCancel);
            this.Controls.Add(this.ultraBtnOK);
            this.Controls.Add(this.ultraBtnSelectNone);
            this.Controls.Add(this.ultraBtnSelectAll);
            this.Controls.Add(this.clbContacts);
            this.Controls.Add(this.ultraLabel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AffectedContacts";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Affected Contacts";
            this.Load += new System.EventHandler(this.AffectedContacts_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
