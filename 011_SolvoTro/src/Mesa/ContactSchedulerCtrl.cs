/*
 * A Windows Forms user control that shows and edits who an activity is scheduled for (a list of
 * users and contacts) and who scheduled it (one user picked at a time). InitControl must run
 * first: it stores the activity and API object, sets up icons, enables the scheduled-for button
 * and, for a saved activity (non-empty GuidId), loads existing relationships through GetSchedule.
 * The scheduledFor and scheduledBy lookups are the shared state; setters, GetSchedule and the
 * lookup dialogs write them, and ShowSummary normalises user/contact entries before redrawing both
 * list views from them. For a saved activity each edit is sent at once as ';'-joined
 * "op,guid,relation" strings through MesaObjectSetMultipleRelationships. For an unsaved one,
 * RelationStrings builds add strings from the list views for the caller to store.
 */
namespace Mesa
{
	#region using directives
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;
	using Infragistics.Win.Misc;
	using MesaUtilities;
	#endregion

	/// <summary>
	/// Lets the user view and edit who an activity is scheduled for and by.
	/// </summary>
	public class ContactSchedulerCtrl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Assigned only in InitControl; GetIconIndex, FixUserNameType and the lookup handlers
		/// dereference it, so they only work after InitControl.
		/// </summary>
		private MesaApiUi mesaApiUI = null;
		/// <summary>
		/// Null when the parent form is not a MesaActivityBaseForm; OnScheduledFor calls
		/// VerifySecurityChange on it.
		/// </summary>
		private MesaActivityBaseForm activityForm
		{
			get { return ParentForm as MesaActivityBaseForm; }
		}
		/// <summary>
		/// A GuidId of Guid.Empty means the activity is not saved yet, which decides whether edits
		/// are sent immediately or returned through RelationStrings.
		/// </summary>
		private NameGuidType activity = null;
		/// <summary>
		/// Set only when InitControl receives an activity-type item with a non-null API object;
		/// GetSchedule does nothing until then.
		/// </summary>
		private bool _activated = false;
		private bool _bReadOnly = false;
		/// <summary>
		/// Gets or sets a value indicating whether or not the ContactSchedulerCtrl is in a ReadOnly state.
		/// </summary>
		public bool ReadOnly
		{
			get { return _bReadOnly; }
			set
			{
				_bReadOnly = value;
				ultrabtnSchedule.Visible = !_bReadOnly;
				buttonScheduledBy.Visible = !_bReadOnly;
				
				if (_bReadOnly)
				{
					// The list views slide left to where the hidden buttons were and widen by the
					// same amount. With the designer layout the button is at X 80 and the list at
					// 110, so diff is 30: the list moves to 80 and grows from 478 to 508 wide.
					int diff = (lvScheduledFor.Location.X - ultrabtnSchedule.Location.X);
					
					lvScheduledFor.Location = new System.Drawing.Point(ultrabtnSchedule.Location.X, lvScheduledFor.Location.Y);
					lvScheduledFor.Size = new Size(lvScheduledFor.Size.Width + diff, lvScheduledFor.Size.Height);

					diff = (lvScheduledBy.Location.X - buttonScheduledBy.Location.X);

					lvScheduledBy.Location = new System.Drawing.Point(buttonScheduledBy.Location.X, lvScheduledBy.Location.Y);
					lvScheduledBy.Size = new Size(lvScheduledBy.Size.Width + diff, lvScheduledBy.Size.Height);
				}
			}
		}

		private MesaUtilities.LookupData scheduledBy = new LookupData();

		/// <summary>
		/// Gets or sets a LookupData of ScheduledBy users for this activity.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MesaUtilities.LookupData ScheduledBy
		{
			// The setter swaps the reference and redraws at once; ShowSummary also merges
			// additionalScheduleFor into scheduledFor.
			get{return scheduledBy;}
			set
			{
				scheduledBy = value;
				ShowSummary();
			}
		}
		private MesaUtilities.LookupData scheduledFor = new LookupData();
		/// <summary>
		/// Gets or sets a LookupData of ScheduledFor users for this activity.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MesaUtilities.LookupData ScheduledFor
		{
			get{return scheduledFor;}
			set
			{
				scheduledFor = value;
				ShowSummary();
			}
		}

		/// <summary>
		/// Merged into scheduledFor by Append on every ShowSummary call.
		/// </summary>
		internal LookupData additionalScheduleFor = new LookupData();

		/// <summary>
		/// Set only by OnScheduledBy after a confirmed pick; scheduled-for edits leave it
		/// unchanged.
		/// </summary>
		private bool relationshipsChanged = false;
		/// <summary>
		/// True if the internal data has changed from the data source.
		/// </summary>
		public bool RelationshipsChanged{	get { return relationshipsChanged; } }
		#region attribute fields
		// attribute fields
		private System.Collections.ArrayList relationStrings = new System.Collections.ArrayList();
		
		/// <summary>
		/// Returns an arraylist of strings that represent the relationships that should be stored.
		/// </summary>
		public System.Collections.ArrayList RelationStrings
		{
			get
			{
				// A null activity (before InitControl) or an unsaved one gets add strings built
				// from the list views. A saved activity gets an empty list, because its edits were
				// already sent.
				if(activity == null || activity.GuidId == System.Guid.Empty)
				{
					return BuildRelationStrings();
				}
				else
				{
					return new ArrayList();
				}
			}
		}
		#endregion

		private Infragistics.Win.Misc.UltraButton ultrabtnSchedule;
		private Infragistics.Win.Misc.UltraButton buttonScheduledBy;
		private Infragistics.Win.Misc.UltraLabel ultraLabel1;

		
		#region Windows Form Designer generated code
		private System.ComponentModel.Container components = null;
		
		public ContactSchedulerCtrl()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// ultrabtnSchedule starts disabled until InitControl enables it, and only lvScheduledFor
		/// handles the Delete key.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			this.ultrabtnSchedule = new Infragistics.Win.Misc.UltraButton();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.labelScheduledFor = new Infragistics.Win.Misc.UltraLabel();
			this.buttonScheduledBy = new Infragistics.Win.Misc.UltraButton();
			this.lvScheduledFor = new System.Windows.Forms.ListView();
			this.lvScheduledBy = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// ultrabtnSchedule
			// 
			this.ultrabtnSchedule.Enabled = false;
			this.ultrabtnSchedule.Location = new System.Drawing.Point(80, 0);
			this.ultrabtnSchedule.Name = "ultrabtnSchedule";
			this.ultrabtnSchedule.Size = new System.Drawing.Size(24, 23);
			this.ultrabtnSchedule.TabIndex = 2;
			this.ultrabtnSchedule.Text = "...";
			this.ultrabtnSchedule.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultrabtnSchedule.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
			this.ultrabtnSchedule.Click += new System.EventHandler(this.OnScheduledFor);
			// 
			// ultraLabel1
			// 
			appearance.TextHAlignAsString = "Left";
			appearance.TextVAlignAsString = "Middle";
			this.ultraLabel1.Appearance = appearance;
			this.ultraLabel1.Location = new System.Drawing.Point(0, 67);
			this.ultraLabel1.Name = "ultraLabel1";
			this.ultraLabel1.Size = new System.Drawing.Size(79, 23);
			this.ultraLabel1.TabIndex = 4;
			this.ultraLabel1.Text = "Scheduled by:";
			// 
			// labelScheduledFor
			// 
			appearance2.TextHAlignAsString = "Left";
			appearance2.TextVAlignAsString = "Middle";
			this.labelScheduledFor.Appearance = appearance2;
			this.labelScheduledFor.Location = new System.Drawing.Point(0, 0);
			this.labelScheduledFor.Name = "labelScheduledFor";
			this.labelScheduledFor.Size = new System.Drawing.Size(79, 23);
			this.labelScheduledFor.TabIndex = 1;
			this.labelScheduledFor.Text = "Scheduled for:";
			this.labelScheduledFor.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			// 
			// buttonScheduledBy
			// 
			this.buttonScheduledBy.Location = new System.Drawing.Point(80, 67);
			this.buttonScheduledBy.Name = "buttonScheduledBy";
			this.buttonScheduledBy.Size = new System.Drawing.Size(24, 23);
			this.buttonScheduledBy.TabIndex = 5;
			this.buttonScheduledBy.Text = "...";
			this.buttonScheduledBy.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
			this.buttonScheduledBy.Click += new System.EventHandler(this.OnScheduledBy);
			// 
			// lvScheduledFor
			// 
			this.lvScheduledFor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvScheduledFor.LabelWrap = false;
			this.lvScheduledFor.Location = new System.Drawing.Point(110, 0);
			this.lvScheduledFor.Name = "lvScheduledFor";
			this.lvScheduledFor.Size = new System.Drawing.Size(478, 60);
			this.lvScheduledFor.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lvScheduledFor.TabIndex = 3;
			this.lvScheduledFor.UseCompatibleStateImageBehavior = false;
			this.lvScheduledFor.View = System.Windows.Forms.View.List;
			this.lvScheduledFor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnScheduledForKeyDown);
			// 
			// lvScheduledBy
			// 
			this.lvScheduledBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvScheduledBy.Location = new System.Drawing.Point(110, 66);
			this.lvScheduledBy.Name = "lvScheduledBy";
			this.lvScheduledBy.Size = new System.Drawing.Size(478, 24);
			this.lvScheduledBy.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lvScheduledBy.TabIndex = 6;
			this.lvScheduledBy.UseCompatibleStateImageBehavior = false;
			this.lvScheduledBy.View = System.Windows.Forms.View.List;
			// 
			// ContactSchedulerCtrl
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.ultraLabel1);
			this.Controls.Add(this.buttonScheduledBy);
			this.Controls.Add(this.lvScheduledBy);
			this.Controls.Add(this.labelScheduledFor);
			this.Controls.Add(this.lvScheduledFor);
			this.Controls.Add(this.ultrabtnSchedule);
			this.Name = "ContactSchedulerCtrl";
			this.Size = new System.Drawing.Size(588, 90);
			this.Load += new System.EventHandler(this.ContactSchedulerCtrl_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void ContactSchedulerCtrl_Load(object sender, System.EventArgs e)
		{
			// Outside the designer, draws whatever lookups were assigned before the control
			// loaded.
			if (!DesignMode)
			{
				ShowSummary();
			}
		}
		public void InitControl(MesaUtilities.NameGuidType nameTypeActivity, MesaApiUi mesaApiUI)
		{
			this.activity = nameTypeActivity;
			this.mesaApiUI = mesaApiUI;

			ImageList imageListSmall = mesaApiUI.ImageManager.GetImageList(ImageSize.Sixteen);
			Image iconScheduled = mesaApiUI.ImageManager.GetImage((int)ObjectType.Contact, ImageSize.Sixteen);

			// The contact icon is appended last, so its index is Images.Count - 1; GetIconIndex
			// relies on that position for users linked to a contact.
			imageListSmall.Images.Add(iconScheduled);
			lvScheduledFor.SmallImageList = imageListSmall;
			lvScheduledBy.SmallImageList  = imageListSmall;

			// A non-activity item gets an error message and no schedule loading, yet the
			// scheduled-by button is still enabled below.
			if (nameTypeActivity.Type == (int)ObjectType.Activity)
			{
				if(mesaApiUI != null)
				{
					this.ultrabtnSchedule.Enabled = true;						
					_activated = true;						
					if (nameTypeActivity.GuidId != System.Guid.Empty)
					{
						GetSchedule();
					}
				}
			}
			else
			{
				MesaUtilities.MesaUtils.ShowErrMsg("Error:  The item provided is not an activity");
			}
			this.buttonScheduledBy.Enabled = true;
        }
		/// <summary>
		/// Collects the linked contact id of every user entry and removes entries with those ids,
		/// so a person is not listed both as user and as contact. Returns how many ids were
		/// collected.
		/// </summary>
		private int RemoveUserContacts(LookupData lookupData)
		{
			ArrayList al = new ArrayList();
			for(int i = 0; i < lookupData.Count; i++)
			{
				NameGuidType ngt = lookupData[i];
				if (ngt.Type == (int)ObjectType.User)
				{
					Guid contactId = mesaApiUI.UserObjects.GetContactIdFromUser(ngt.GuidId);
					if(contactId != Guid.Empty)
					{
						al.Add(contactId);
					}
				}
			}
			foreach(Guid guid in al)
			{
				lookupData.Remove(guid);
			}
			return al.Count;
		}
		/// <summary>
		/// For all contacts with users replace the contact name with the user name.  DOES NOT AFFECT THE INTEGRITY OF THE DATABASE, ONLY THE DISPLAY!!!!
		/// </summary>
		public void ContactsToUserLogins(LookupData lookupData, out LookupData newLookupData, int section)
		{
			newLookupData = new LookupData();
			String name;
			System.Guid contactId = System.Guid.Empty;
			System.Guid userId = System.Guid.Empty;
			NameGuidType ngt = null;
			for(int i = 0; i < lookupData.Count; i++)
			{
				ngt = lookupData[i];
				contactId = ngt.GuidId;
				userId = mesaApiUI.UserObjects.GetUserIdFromContact(contactId);
				if(userId != System.Guid.Empty)
				{
					name = mesaApiUI.UserObjects.GetContactFullNameFromUserId(userId);
					ngt = new NameGuidType(name, userId, (int)ObjectType.User);
				}
				newLookupData.Add(ngt);
			}
			newLookupData.RemoveDuplicates();
		}
		/// <summary>
		/// Both fields now refer to new LookupData objects, so references taken earlier from the
		/// ScheduledBy/ScheduledFor getters no longer follow the control.
		/// </summary>
		private void ReplaceContactsWithUserLogins()
		{
			LookupData lookupDataScheduledBy;
			ContactsToUserLogins(scheduledBy, out lookupDataScheduledBy, 8);
			LookupData lookupDataScheduledFor;
			ContactsToUserLogins(scheduledFor, out lookupDataScheduledFor, 9);

			scheduledBy = lookupDataScheduledBy;
			scheduledFor = lookupDataScheduledFor;
		}
		public void GetSchedule()
		{

			if (_activated && mesaApiUI != null)
			{
				// A comma-separated list of four relationship type numbers; the result tables are
				// read by position 0 to 3 below in this same order.
				string sections = ((int)RelationShipType.HasScheduledBy).ToString() + "," + 
					((int)RelationShipType.HasScheduledFor).ToString() + "," +
					((int)RelationShipType.IsScheduledByFor).ToString() + "," +
					((int)RelationShipType.IsScheduledForBy).ToString();
					
				
				DataSet ds = new DataSet();
				string errMsg = mesaApiUI.MesaObjectGetRelatedObjectByRelationships(activity.GuidId.ToString(),sections, ref ds);
				if(errMsg.Length > 0)
				{
							MesaUtilities.MesaUtils.ShowErrMsg(errMsg);
				}
				else
				{
					// CopyFrom fills the existing objects instead of replacing them.
					scheduledBy.CopyFrom(ds.Tables[0].Copy());
					scheduledFor.CopyFrom(ds.Tables[1].Copy());
					LookupData inverseScheduledBy = new LookupData(ds.Tables[2].Copy());
					LookupData inverseScheduledFor = new LookupData(ds.Tables[3].Copy());

					// Both inverse relationships are folded into scheduledFor only, then
					// deduplicated.
					scheduledFor.Append(inverseScheduledBy);
					scheduledFor.Append(inverseScheduledFor);
					scheduledFor.RemoveDuplicates();


					ReplaceContactsWithUserLogins();
					ShowSummary();
				}				
			}
		}
		/// <summary>
		/// Users with no linked contact get the image for type 1 from the image manager. Users with
		/// a contact get the contact icon InitControl appended last, and any other type gets the
		/// image for its own type.
		/// </summary>
		private int GetIconIndex(NameGuidType ngt)
		{
			int index;

			if (ngt.Type == (int)ObjectType.User)
			{
				if(ngt.Type == (int)ObjectType.User && mesaApiUI.UserObjects.GetContactIdFromUser(ngt.GuidId) == Guid.Empty)
				{
					index = mesaApiUI.ImageManager.GetImageIndex(1, ImageSize.Sixteen);
				}
				else
				{
					index = this.lvScheduledFor.SmallImageList.Images.Count-1;
				}
			}
			else
			{
				index= mesaApiUI.ImageManager.GetImageIndex(ngt.Type, ImageSize.Sixteen);				
			}
			return index;
		}
		private void AddToList(System.Windows.Forms.ListView lv, MesaUtilities.LookupData ld)
		{
			// Rebuilds from scratch. Each item's Tag holds its NameGuidType, which
			// BuildRelationStrings and DeleteSelectedScheduledFor read back. The list view sorts
			// ascending, so display order may differ from lookup order.
			lv.Items.Clear();

			for(int i = 0; i < ld.Count; ++ i)
			{
				MesaUtilities.NameGuidType ngt = ld[i];
				ListViewItem lvItem = new ListViewItem();
				lvItem.Text = ngt.Name;
				lvItem.ImageIndex = GetIconIndex(ngt);
				lvItem.Tag = ngt;
				lv.Items.Add(lvItem);
			}
		}
		private void ShowSummary()
		{
			// Types are fixed before drawing so the lists show the user form of anyone linked to a
			// user.
			FixLookupDatas();
			AddToList(this.lvScheduledFor, scheduledFor);
			AddToList(this.lvScheduledBy, scheduledBy);
		}

		/// <summary>
		/// Verifies scheduledby and scheduledfor objecttype are correct (like user vs contact)
		/// </summary>
		private void FixLookupDatas()
		{
			this.scheduledFor.Append(additionalScheduleFor, true);
			// Walks backward, and the i < Count check skips indexes that no longer exist if
			// Replace shortened the list during the pass.
			for (int i = scheduledFor.Count - 1; i >= 0 ; --i)
			{
				if (i < scheduledFor.Count)
				{
					FixUserNameType(scheduledFor[i]);
				}
			}
			for (int i = scheduledBy.Count - 1; i >= 0 ; --i)
			{
				if (i < scheduledBy.Count)
				{
					FixUserNameType(scheduledBy[i]);
				}
			}
		}

		/// <summary>
		/// Handles backwards compatibility for activities scheduled for users that relationship to the contact
		/// </summary>
		private void FixUserNameType(MesaUtilities.NameGuidType nameType)
		{
			// Both a user guid and a contact linked to a user resolve to the user object, and both
			// ids are passed to Replace on both lookups. For example, contact C linked to user U
			// yields userId U and contactId C, with U's user object as the replacement.
			if (nameType != null && nameType.GuidId != System.Guid.Empty)
			{
				System.Guid userId = System.Guid.Empty;
				System.Guid contactId = System.Guid.Empty;
				MesaUtilities.NameGuidType newNameType = null;

				if(mesaApiUI.UserObjects.IsUser(nameType.GuidId))
				{
					userId = nameType.GuidId;
					contactId = mesaApiUI.UserObjects.GetContactIdFromUser(nameType.GuidId);
					newNameType = mesaApiUI.UserObjects.GetUserObject(nameType.GuidId);
				}
				else if (nameType.Type == (int)ObjectType.Contact)
				{
					userId = mesaApiUI.UserObjects.GetUserIdFromContact(nameType.GuidId);
					contactId = nameType.GuidId;
					newNameType = mesaApiUI.UserObjects.GetUserObject(userId);
				}

				if (newNameType != null)
				{
					this.scheduledFor.Replace(newNameType, new System.Guid[]{userId, contactId});
					this.scheduledBy.Replace(newNameType, new System.Guid[]{userId, contactId});
				}

			}
		}	
		
		/// <summary>
		/// Starts a new line when the builder already has text, then writes the caption and the
		/// names joined by ", ", e.g. "Scheduled for: A, B".
		/// </summary>
		private void AddToText(LookupData lookupData, string caption, ref StringBuilder sb)
		{
			NameGuidType ngt = null;
			if (sb.Length > 0)
			{
				sb.Append(Environment.NewLine);
			}
			sb.Append(caption);
			for(int i = 0; i < lookupData.Count; ++ i)
			{
				if (i > 0)
				{
					sb.Append(", ");
				}
				lookupData.GetNameGuidTypeFromRowIndex(i, ref ngt);
				sb.Append(ngt.Name);
			}
		}				
		
		/// <summary>
		/// Falls back to the current user when the id does not resolve to a GuidId; if that is also
		/// empty nothing changes. Nothing is sent to the server here.
		/// </summary>
		public void SetInitialScheduledBy(Guid userId)
		{
			if(mesaApiUI != null)
			{
				NameGuidType ngt = mesaApiUI.GetUserNameType(userId);
				if(Guid.Empty == ngt.GuidId)
				{
					ngt = mesaApiUI.GetCurrentUserNameType();
				}
				if(Guid.Empty != ngt.GuidId)
				{
					scheduledBy.PopulateWithSingleObject(ngt);
					ShowSummary();
				}
			}
		}
		/// <summary>
		/// Same fallback as SetInitialScheduledBy, but it replaces the scheduled-for lookup with
		/// the single entry.
		/// </summary>
		public void SetInitialScheduledFor(Guid userId)
		{
			if(mesaApiUI != null)
			{
				NameGuidType ngt = mesaApiUI.GetUserNameType(userId);
				if(Guid.Empty == ngt.GuidId)
				{
					ngt = mesaApiUI.GetCurrentUserNameType();
				}
				if(Guid.Empty != ngt.GuidId)
				{
					scheduledFor.PopulateWithSingleObject(ngt);
					ShowSummary();
				}
			}
		}
		/// <summary>
		/// Writes one "op,guid,relation" entry, with ';' before it unless the builder is empty. Two
		/// adds give "op,g1,rel;op,g2,rel", with numeric enum values and the hyphenated guid form.
		/// </summary>
		private void BuildRelStr(ref StringBuilder sb, int op, Guid guid, int relation)
		{
			if(sb.Length != 0) { 
				sb.Append(";");
			}
			sb.Append(op);
            sb.Append(",");
			sb.Append(guid);
			sb.Append(",");
			sb.Append(relation);
		}
		private void AppendRelationString(ref StringBuilder sb, int op, Guid guid, int relation)
		{
			BuildRelStr(ref sb, op, guid, relation);
		}
		private void AppendAddRelationString(ref StringBuilder sb, Guid guid, int relation)
		{
			AppendRelationString(ref sb, (int)UpdateOperation.Add, guid, relation);
		}
		private void AppendRemoveRelationString(ref StringBuilder sb, Guid guid, int relation)
		{
			AppendRelationString(ref sb, (int)UpdateOperation.Remove, guid, relation);
		}
		/// <summary>
		/// Reads the list view items rather than the lookups, so the result matches what is
		/// displayed. There is one string per list, each containing only add operations, and an
		/// empty list adds no string.
		/// </summary>
		private ArrayList BuildRelationStrings()
		{
			ArrayList returnValue = new ArrayList();
			NameGuidType ngt;
			StringBuilder sb = new StringBuilder();
			foreach(ListViewItem lvi in lvScheduledFor.Items)
			{
				ngt = (NameGuidType)lvi.Tag;
				AppendAddRelationString(ref sb, ngt.GuidId, (int)RelationShipType.HasScheduledFor);
			}
			if(sb.Length > 0) { 
				returnValue.Add(sb.ToString());
			}
			sb = new StringBuilder();
			foreach(ListViewItem lvi in lvScheduledBy.Items)
			{
				ngt = (NameGuidType)lvi.Tag;
				AppendAddRelationString(ref sb, ngt.GuidId, (int)RelationShipType.HasScheduledBy);
			}
			if(sb.Length > 0) { 
				returnValue.Add(sb.ToString());
			}
			return returnValue;
		}

		/// <summary>
		/// Nothing is sent for an unsaved activity, since RelationStrings covers that case.
		/// Otherwise the old user's remove and the new user's add go in one call.
		/// </summary>
		private void ScheduledByUpdateRelation(NameGuidType oldUser, NameGuidType newUser)
		{
			if(activity.GuidId == Guid.Empty)
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			if(oldUser != null && oldUser.GuidId != Guid.Empty) 
			{
				AppendRemoveRelationString(ref sb, oldUser.GuidId, (int)RelationShipType.HasScheduledBy);
			}
			if(newUser != null && newUser.GuidId != Guid.Empty) 
			{
				AppendAddRelationString(ref sb, newUser.GuidId, (int)RelationShipType.HasScheduledBy);
			}

			string errMsg = mesaApiUI.MesaObjectSetMultipleRelationships(activity, sb.ToString());
			if ( errMsg.Length != 0 )
			{
				MesaUtilities.MesaUtils.ShowErrMsg(errMsg);				
			}			
		}
		
		/// <summary>
		/// Single-select user dialog. The current scheduler is taken as the first scheduledBy entry
		/// so its relationship can be removed.
		/// </summary>
		private void OnScheduledBy(object sender, System.EventArgs e)
		{
			ObjectLookupForm olForm = new ObjectLookupForm(mesaApiUI, (int)ObjectType.User, "");
			olForm.MultiSelect = false;
			olForm.HideTypeIfNotMulti = false;
			olForm.MultiType = false;
			olForm.DefaultType = (int)ObjectType.User;
			olForm.StartUpGo = true;
			olForm.CaptionText = "Scheduled By";

			MesaUtilities.NameGuidType oldUser = null;
			MesaUtilities.NameGuidType newUser = null;

			if(scheduledBy.Count > 0)
			{
				oldUser = scheduledBy[0];
			}
			olForm.StartPosition = FormStartPosition.Manual;
			Point point = this.PointToScreen(new Point(0, 0));
			// Places the dialog 10 pixels above the control. With the control's top at screen Y
			// 500 and a dialog 300 high, it opens at Y 190.
			olForm.Location = new Point(point.X, point.Y - olForm.Height - 10);

			if(DialogResult.OK == olForm.ShowDialog())
			{
				NameGuidType lookup = olForm.Selected;

				// Replaces the whole lookup with the pick and redraws only this list, without the
				// FixLookupDatas pass that ShowSummary runs.
				scheduledBy.Clear();
				scheduledBy.Add(lookup);
				AddToList(this.lvScheduledBy, scheduledBy);
				
				if(scheduledBy.Count > 0) 
				{
					newUser = scheduledBy[0];
				}
				ScheduledByUpdateRelation(oldUser, newUser);
				relationshipsChanged = true;
			}
		}
		private void AddToScheduledFor(LookupData lookupData)
		{
			NameGuidType ngt;
			// Goes through the ScheduledFor getter and skips guids already present.
			for(int i = 0; i < lookupData.Count; ++i)
			{
				ngt = lookupData[i];
				if(!ScheduledFor.Contains(ngt.GuidId))
				{
					ScheduledFor.Add(ngt);
				}
			}
		}
		/// <summary>
		/// For a saved activity, the adds are sent in batches. The local lookup and list are
		/// extended whether or not a send reported an error.
		/// </summary>
		private void ApplyScheduledFor(LookupData lookupData)
		{
			if(lookupData != null && lookupData.Count > 0)
			{
				if(activity.GuidId != Guid.Empty)
				{
					NameGuidType ngt=null;
					StringBuilder sb = new StringBuilder();
					string errMsg = string.Empty;
					for(int i = 0; i < lookupData.Count; ++ i)
					{
						ngt = lookupData[i];					
						AppendAddRelationString(ref sb, ngt.GuidId, (int)RelationShipType.HasScheduledFor);
						// Flushes once the string reaches 7900 characters. Each entry is at least
						// 40 characters (36 for the guid), so a batch holds about 200 entries at
						// most. errMsg keeps the latest flush result, and the remainder is sent
						// only if that was empty.
						if(sb.Length >= 7900)
						{
							errMsg = mesaApiUI.MesaObjectSetMultipleRelationships(activity, sb.ToString());
							sb.Length = 0;
						}
					}
					if(string.IsNullOrEmpty(errMsg) && sb.Length > 0)
					{
						errMsg = mesaApiUI.MesaObjectSetMultipleRelationships(activity, sb.ToString());
					}
					if(!string.IsNullOrEmpty(errMsg))
					{
						MesaUtilities.MesaUtils.ShowErrMsg(errMsg);
					}
				}
				AddToScheduledFor(lookupData);
				ShowSummary();
			}
		}
		private void OnScheduledForKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Delete removes entries only when the control is editable.
			if (e.KeyCode == Keys.Delete && !_bReadOnly)
			{
				DeleteSelectedScheduledFor();
			}
		}

		/// <summary>
		/// Builds one remove string while dropping each selected item from the list view and the
		/// lookup. The server call happens only for a saved activity; for an unsaved one,
		/// RelationStrings later reflects the shortened list.
		/// </summary>
		private void DeleteSelectedScheduledFor()
		{
			NameGuidType ngt;
			StringBuilder sb = new StringBuilder();
			foreach(ListViewItem lvi in lvScheduledFor.SelectedItems)
			{
				ngt = (NameGuidType)lvi.Tag;
				AppendRemoveRelationString(ref sb, ngt.GuidId, (int)RelationShipType.HasScheduledFor);
				lvi.Remove();

				scheduledFor.Remove(ngt.GuidId);
			}
			if(activity.GuidId != Guid.Empty &&
				sb.Length > 0)
			{
				string errMsg = mesaApiUI.MesaObjectSetMultipleRelationships(activity, sb.ToString());
				if( !string.IsNullOrEmpty(errMsg) )
				{
					MesaUtilities.MesaUtils.ShowErrMsg(errMsg);
				}
			}

		}
		
		private void OnScheduledFor(object sender, System.EventArgs e)
		{
			// Opens only when an API object exists and is logged in. The dialog allows several
			// items of several types.
			if(mesaApiUI != null && mesaApiUI.LoggedIn)
			{
				ObjectLookupForm olForm = new ObjectLookupForm(mesaApiUI, (int)ObjectType.User, "");
				olForm.MultiSelect = true;
				olForm.MultiType = true;
				olForm.StartUpGoTypes.Add((int)ObjectType.User);
				olForm.StartPosition = FormStartPosition.Manual;
				Point point = this.PointToScreen(new Point(0, 0));
				olForm.Location = new Point(point.X, point.Y - olForm.Height - 10);


				if(olForm.ShowDialog(this) == DialogResult.OK)
				{
					LookupData selectedValues = olForm.SelectedItems;

					// The selection is passed by ref, so VerifySecurityChange can alter it, and a
					// false result cancels the change.
					if (activityForm.VerifySecurityChange(ref selectedValues))
					{					
						ApplyScheduledFor(selectedValues);
					}
				}
			}
		}
		private System.Windows.Forms.ListView lvScheduledFor;
		private Infragistics.Win.Misc.UltraLabel labelScheduledFor;
		private System.Windows.Forms.ListView lvScheduledBy;
	}
}
