/*
 * Edits the email exclude list held by a MesaConfiguration using two list views, with each row's
 * Tag carrying its ExcludeItem. The left view holds looked-up contacts whose address is not yet
 * excluded, and the right view holds the excluded entries. SetCurrentConfiguration must run before
 * FillExcludeList, the search button, SaveExcludeList or UpdateExcludeList, since each of them
 * reads currentConfiguration. Buttons, double-clicks and manual entry only move rows between the
 * views and set the changed flag. Nothing reaches the configuration until the host calls
 * UpdateExcludeList, which rebuilds the configuration's hashtable from the right-hand rows and
 * saves it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using MesaUtilities;

namespace DormeNo
{
    [System.Runtime.InteropServices.ComVisible( false )]
    public class MesaExcludeListCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Supplies the exclude hashtable and the CrmHelp lookup and save calls. It stays null
        /// until SetCurrentConfiguration runs.
        /// </summary>
        private MesaConfiguration currentConfiguration;
        /// <summary>
        /// Set by every add or move. UpdateExcludeList saves only when this is true and never
        /// clears it, so each later call saves again.
        /// </summary>
        private bool changed;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private UltraTextEditor txtExcludeEmail;
        private System.Windows.Forms.Label label1;
        private UltraTextEditor txtExcludeDesc;
        private System.Windows.Forms.Label label2;
        private UltraButton ultrabtnExcludeEmail;
        private UltraButton ultrabtnMoveCRMtoExclude;
        private UltraButton ultrabtnMoveALLCRMtoExclude;
        private UltraButton ultrabtnMoveExcludeToCRM;
        private UltraButton ultrabtnMoveAllExcludetoCRM;
        private UltraButton ultrabtnSearch;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ListView lvExclude;
        private System.Windows.Forms.ListView lvNotExcluded;

        /// <summary>
        /// The host can set this back to true to make FillExcludeList reload the right-hand view.
        /// </summary>
        public bool NeedToLoadList
        {
            get { return needToLoadList; }
            set { needToLoadList = value; }
        }

        /// <summary>
        /// Stays true until FillExcludeList finishes without an exception, so the view is filled
        /// once and not on later calls.
        /// </summary>
        private bool needToLoadList = true;

        public MesaExcludeListCtrl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        public void SetCurrentConfiguration( MesaConfiguration currentConfiguration )
        {
            this.currentConfiguration = currentConfiguration;
        }

        private void CRMExcludeListForm_Load( object sender, EventArgs e )
        {
            lvExclude.Columns.Add( "Name", 100, System.Windows.Forms.HorizontalAlignment.Left );
            // Both Email columns take the left view's width minus the 100-pixel Name column and 5
            // more pixels. With both views 219 wide, that gives 114.
            lvExclude.Columns.Add( "Email", lvNotExcluded.Width - 105, System.Windows.Forms.HorizontalAlignment.Left );

            lvNotExcluded.Columns.Add( "Name", 100, System.Windows.Forms.HorizontalAlignment.Left );
            lvNotExcluded.Columns.Add( "Email", lvNotExcluded.Width - 105, System.Windows.Forms.HorizontalAlignment.Left );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MesaExcludeListCtrl ) );
            this.txtExcludeEmail = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.label1 = new System.Windows.Forms.Label();
            this.lvExclude = new System.Windows.Forms.ListView();
            this.lvNotExcluded = new System.Windows.Forms.ListView();
            this.txtExcludeDesc = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.label2 = new System.Windows.Forms.Label();
            this.ultrabtnExcludeEmail = new Infragistics.Win.Misc.UltraButton();
            this.ultrabtnMoveCRMtoExclude = new Infragistics.Win.Misc.UltraButton();
            this.ultrabtnMoveALLCRMtoExclude = new Infragistics.Win.Misc.UltraButton();
            this.ultrabtnMoveAllExcludetoCRM = new Infragistics.Win.Misc.UltraButton();
            this.ultrabtnMoveExcludeToCRM = new Infragistics.Win.Misc.UltraButton();
            this.ultrabtnSearch = new Infragistics.Win.Misc.UltraButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            ( (System.ComponentModel.ISupportInitialize)( this.txtExcludeEmail ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.txtExcludeDesc ) ).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            base.SuspendLayout();
            //
            // txtExcludeEmail
            //
            this.txtExcludeEmail.Location = new System.Drawing.Point( 84, 266 );
            this.txtExcludeEmail.Name = "txtExcludeEmail";
            this.txtExcludeEmail.Size = new System.Drawing.Size( 144, 21 );
            this.txtExcludeEmail.TabIndex = 2;
            this.txtExcludeEmail.TextChanged += new System.EventHandler( this.txtExcludeEmail_TextChanged );
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point( 6, 270 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 75, 13 );
            this.label1.TabIndex = 1;
            this.label1.Text = "Exclude email:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // lvExclude
            //
            this.lvExclude.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 0 ) ) );
            this.lvExclude.FullRowSelect = true;
            this.lvExclude.Location = new System.Drawing.Point( 9, 20 );
            this.lvExclude.Name = "lvExclude";
            this.lvExclude.Size = new System.Drawing.Size( 219, 296 );
            this.lvExclude.TabIndex = 0;
            this.lvExclude.UseCompatibleStateImageBehavior = false;
            this.lvExclude.View = System.Windows.Forms.View.Details;
            this.lvExclude.DoubleClick += new System.EventHandler( this.lvExclude_DoubleClick );
            //
            // lvNotExcluded
            //
            this.lvNotExcluded.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 0 ) ) );
            this.lvNotExcluded.FullRowSelect = true;
            this.lvNotExcluded.Location = new System.Drawing.Point( 9, 20 );
            this.lvNotExcluded.Name = "lvNotExcluded";
            this.lvNotExcluded.Size = new System.Drawing.Size( 219, 240 );
            this.lvNotExcluded.TabIndex = 0;
            this.lvNotExcluded.UseCompatibleStateImageBehavior = false;
            this.lvNotExcluded.View = System.Windows.Forms.View.Details;
            this.lvNotExcluded.DoubleClick += new System.EventHandler( this.lvExclude_DoubleClick );
            //
            // txtExcludeDesc
            //
            this.txtExcludeDesc.Location = new System.Drawing.Point( 84, 294 );
            this.txtExcludeDesc.Name = "txtExcludeDesc";
            this.txtExcludeDesc.Size = new System.Drawing.Size( 144, 21 );
            this.txtExcludeDesc.TabIndex = 4;
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point( 6, 297 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size( 63, 13 );
            this.label2.TabIndex = 3;
            this.label2.Text = "Description:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // ultrabtnExcludeEmail
            //
            this.ultrabtnExcludeEmail.Enabled = false;
            this.ultrabtnExcludeEmail.Location = new System.Drawing.Point( 248, 278 );
            this.ultrabtnExcludeEmail.Name = "ultrabtnExcludeEmail";
            this.ultrabtnExcludeEmail.Size = new System.Drawing.Size( 32, 28 );
            this.ultrabtnExcludeEmail.TabIndex = 7;
            this.ultrabtnExcludeEmail.Text = ">";
            this.ultrabtnExcludeEmail.Click += new System.EventHandler( this.ultrabtnExcludeEmail_Click );
            //
            // ultrabtnMoveCRMtoExclude
            //
            this.ultrabtnMoveCRMtoExclude.Location = new System.Drawing.Point( 248, 30 );
            this.ultrabtnMoveCRMtoExclude.Name = "ultrabtnMoveCRMtoExclude";
            this.ultrabtnMoveCRMtoExclude.Size = new System.Drawing.Size( 32, 28 );
            this.ultrabtnMoveCRMtoExclude.TabIndex = 2;
            this.ultrabtnMoveCRMtoExclude.Text = ">";
            this.ultrabtnMoveCRMtoExclude.Click += new System.EventHandler( this.ultrabtnMoveCRMtoExclude_Click );
            //
            // ultrabtnMoveALLCRMtoExclude
            //
            this.ultrabtnMoveALLCRMtoExclude.Location = new System.Drawing.Point( 248, 60 );
            this.ultrabtnMoveALLCRMtoExclude.Name = "ultrabtnMoveALLCRMtoExclude";
            this.ultrabtnMoveALLCRMtoExclude.Size = new System.Drawing.Size( 32, 28 );
            this.ultrabtnMoveALLCRMtoExclude.TabIndex = 3;
            this.ultrabtnMoveALLCRMtoExclude.Text = ">>";
            this.ultrabtnMoveALLCRMtoExclude.Click += new System.EventHandler( this.ultrabtnMoveALLCRMtoExclude_Click );
            //
            // ultrabtnMoveAllExcludetoCRM
            //
            this.ultrabtnMoveAllExcludetoCRM.Location = new System.Drawing.Point( 248, 142 );
            this.ultrabtnMoveAllExcludetoCRM.Name = "ultrabtnMoveAllExcludetoCRM";
            this.ultrabtnMoveAllExcludetoCRM.Size = new System.Drawing.Size( 32, 28 );
            this.ultrabtnMoveAllExcludetoCRM.TabIndex = 5;
            this.ultrabtnMoveAllExcludetoCRM.Text = "<<";
            this.ultrabtnMoveAllExcludetoCRM.Click += new System.EventHandler( this.ultrabtnMoveAllExcludetoCRM_Click );
            //
            // ultrabtnMoveExcludeToCRM
            //
            this.ultrabtnMoveExcludeToCRM.Location = new System.Drawing.Point( 248, 112 );
            this.ultrabtnMoveExcludeToCRM.Name = "ultrabtnMoveExcludeToCRM";
            this.ultrabtnMoveExcludeToCRM.Size = new System.Drawing.Size( 32, 28 );
            this.ultrabtnMoveExcludeToCRM.TabIndex = 4;
            this.ultrabtnMoveExcludeToCRM.Text = "<";
            this.ultrabtnMoveExcludeToCRM.Click += new System.EventHandler( this.ultrabtnMoveExcludeToCRM_Click );
            //
            // ultrabtnSearch
            //
            appearance1.Image = ( (object)( resources.GetObject( "appearance1.Image" ) ) );
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            this.ultrabtnSearch.Appearance = appearance1;
            this.ultrabtnSearch.Location = new System.Drawing.Point( 248, 176 );
            this.ultrabtnSearch.Name = "ultrabtnSearch";
            this.ultrabtnSearch.Size = new System.Drawing.Size( 32, 28 );
            this.ultrabtnSearch.TabIndex = 6;
            this.ultrabtnSearch.Click += new System.EventHandler( this.ultrabtnSearch_Click );
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add( this.txtExcludeDesc );
            this.groupBox1.Controls.Add( this.txtExcludeEmail );
            this.groupBox1.Controls.Add( this.lvNotExcluded );
            this.groupBox1.Controls.Add( this.label2 );
            this.groupBox1.Controls.Add( this.label1 );
            this.groupBox1.Location = new System.Drawing.Point( 6, 8 );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size( 237, 324 );
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Email Addresses Not Exclude";
            //
            // groupBox3
            //
            this.groupBox3.Controls.Add( this.lvExclude );
            this.groupBox3.Location = new System.Drawing.Point( 286, 8 );
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size( 237, 324 );
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Excluded Email Addresses";
            //
            // MesaExcludeListCtrl
            //
            this.Controls.Add( this.groupBox1 );
            this.Controls.Add( this.groupBox3 );
            this.Controls.Add( this.ultrabtnSearch );
            this.Controls.Add( this.ultrabtnExcludeEmail );
            this.Controls.Add( this.ultrabtnMoveCRMtoExclude );
            this.Controls.Add( this.ultrabtnMoveALLCRMtoExclude );
            this.Controls.Add( this.ultrabtnMoveAllExcludetoCRM );
            this.Controls.Add( this.ultrabtnMoveExcludeToCRM );
            this.Name = "MesaExcludeListCtrl";
            this.Size = new System.Drawing.Size( 530, 335 );
            this.Load += new System.EventHandler( this.CRMExcludeListForm_Load );
            ( (System.ComponentModel.ISupportInitialize)( this.txtExcludeEmail ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.txtExcludeDesc ) ).EndInit();
            this.groupBox1.ResumeLayout( false );
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout( false );
            base.ResumeLayout( false );
        }
        #endregion

        public void FillExcludeList()
        {
            // The flag is also set to false when the configuration or its hashtable is null, so
            // that call leaves the view empty until the flag is reset.
            if ( needToLoadList )
            {
                lvExclude.Items.Clear();
                System.Windows.Forms.ListViewItem lvMatchedRule = null;
                try
                {
                    if ( currentConfiguration != null && currentConfiguration.hshTblExcludeList != null )
                    {
                        ExcludeItem currentExcludeItem = null;
                        // Entries whose value is not an ExcludeItem are skipped.
                        IDictionaryEnumerator idict = currentConfiguration.hshTblExcludeList.GetEnumerator();
                        while ( idict.MoveNext() )
                        {
                            if ( idict.Value is ExcludeItem )
                            {
                                currentExcludeItem = (ExcludeItem)idict.Value;
                                lvMatchedRule = lvExclude.Items.Add( currentExcludeItem.Desc );
                                lvMatchedRule.SubItems.Add( currentExcludeItem.Email );

                                lvMatchedRule.Tag = currentExcludeItem;
                            }
                        }
                    }
                    needToLoadList = false;
                }
                catch
                { }
            }
        }

        public void SaveExcludeList( string settings )
        {
            currentConfiguration.CrmHelp.SaveExcludeList( settings );
        }

        private void AddListViewItem( ref System.Windows.Forms.ListView lv, string email, string desc )
        {
            // Descriptions longer than 100 characters are cut, so a 130-character description
            // keeps only characters 0 to 99.
            if ( desc.Length > 100 )
            {
                desc = desc.Substring( 0, 100 );
            }
            ExcludeItem ei = new ExcludeItem( desc, email );
            System.Windows.Forms.ListViewItem lsItem = lv.Items.Add( ei.Desc );
            lsItem.SubItems.Add( ei.Email );
            lsItem.Tag = ei;
        }

        private void AddListViewItem( ref System.Windows.Forms.ListView lv, ExcludeItem excludeItem )
        {
            // Applies the same 100-character cut to the item itself, so the row text and the Tag
            // both carry the shortened description.
            if ( excludeItem.Desc.Length > 100 )
            {
                excludeItem.Desc = excludeItem.Desc.Substring( 0, 100 );
            }
            System.Windows.Forms.ListViewItem lvItem = lv.Items.Add( excludeItem.Desc );
            lvItem.SubItems.Add( excludeItem.Email );
            lvItem.Tag = excludeItem;
        }

        private void ultrabtnExcludeEmail_Click( object sender, EventArgs e )
        {
            // Marks a change even when the email is blank. The button is enabled only while the
            // email field holds non-blank text.
            Changed();
            string txt = txtExcludeEmail.Text.Trim();
            // The email is trimmed but the description is kept as typed. No check is made for an
            // address already in the view; UpdateExcludeList later keeps only the first row for
            // each email.
            string desc = txtExcludeDesc.Text;
            if ( txt.Length > 0 )
            {
                AddListViewItem( ref lvExclude, txt, desc );
            }
        }

        private void ultrabtnMoveCRMtoExclude_Click( object sender, EventArgs e )
        {
            MoveSelectedCRMToExclude();
        }

        private void MoveSelectedCRMToExclude()
        {
            Changed();
            ExcludeItem exItem;
            foreach ( System.Windows.Forms.ListViewItem lvItem in lvNotExcluded.SelectedItems )
            {
                if ( lvItem.Tag is ExcludeItem )
                {
                    exItem = (ExcludeItem)lvItem.Tag;
                    AddListViewItem( ref lvExclude, exItem );
                }
            }
            // Removal runs backwards so that deleting a row does not shift the indices still to be
            // visited. Selected rows are removed even when their Tag is not an ExcludeItem and so
            // was not copied.
            for ( int i = lvNotExcluded.Items.Count - 1; i >= 0; i-- )
            {
                if ( lvNotExcluded.Items[i].Selected )
                {
                    lvNotExcluded.Items.Remove( lvNotExcluded.Items[i] );
                }
            }
        }

        private void ultrabtnMoveALLCRMtoExclude_Click( object sender, EventArgs e )
        {
            Changed();
            ExcludeItem exItem;
            foreach ( System.Windows.Forms.ListViewItem lvItem in lvNotExcluded.Items )
            {
                if ( lvItem.Tag is ExcludeItem )
                {
                    exItem = (ExcludeItem)lvItem.Tag;
                    AddListViewItem( ref lvExclude, exItem );
                }
            }
            // Every row with an ExcludeItem Tag was copied above, so clearing afterwards loses
            // none of them.
            lvNotExcluded.Items.Clear();
        }

        private void ultrabtnMoveExcludeToCRM_Click( object sender, EventArgs e )
        {
            MoveSelectedExcludeToCRM();
        }

        private void MoveSelectedExcludeToCRM()
        {
            Changed();
            ExcludeItem exItem;
            foreach ( System.Windows.Forms.ListViewItem lvItem in lvExclude.SelectedItems )
            {
                if ( lvItem.Tag is ExcludeItem )
                {
                    exItem = (ExcludeItem)lvItem.Tag;
                    AddListViewItem( ref lvNotExcluded, exItem );
                }
            }
            // Runs backwards for the same reason as the opposite move.
            for ( int i = lvExclude.Items.Count - 1; i >= 0; i-- )
            {
                if ( lvExclude.Items[i].Selected )
                {
                    lvExclude.Items.Remove( lvExclude.Items[i] );
                }
            }
        }

        private void ultrabtnMoveAllExcludetoCRM_Click( object sender, EventArgs e )
        {
            Changed();
            ExcludeItem exItem;
            foreach ( System.Windows.Forms.ListViewItem lvItem in lvExclude.Items )
            {
                if ( lvItem.Tag is ExcludeItem )
                {
                    exItem = (ExcludeItem)lvItem.Tag;
                    AddListViewItem( ref lvNotExcluded, exItem );
                }
            }
            lvExclude.Items.Clear();
        }

        private void txtExcludeEmail_TextChanged( object sender, EventArgs e )
        {
            // Keeps the manual add button in step with the email field; text made only of
            // whitespace counts as empty.
            ultrabtnExcludeEmail.Enabled = ( txtExcludeEmail.Text.Trim().Length > 0 );
        }

        private void ultrabtnSearch_Click( object sender, EventArgs e )
        {
            GetCRMContacts();
        }

        private void GetCRMContacts()
        {
            // The lookup runs before the try, so if it throws, the cursor and the view are left
            // untouched.
            List<EmailAddress> lstEmailAddresses = currentConfiguration.CrmHelp.LookupContacts();
            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                lvNotExcluded.BeginUpdate();
                // A search replaces the whole left view, dropping any rows moved there from the
                // exclude side.
                lvNotExcluded.Items.Clear();
                if ( lstEmailAddresses != null )
                {
                    EmailAddress currentEmailAddress = null;
                    for ( int i = 0; i < lstEmailAddresses.Count; i++ )
                    {
                        currentEmailAddress = lstEmailAddresses[i];
                        // Checks against the configuration's saved hashtable, not the right-hand
                        // view. An address moved to the exclude side but not yet saved with
                        // UpdateExcludeList therefore shows up here again.
                        if ( !currentConfiguration.hshTblExcludeList.ContainsKey( currentEmailAddress.Address ) )
                        {
                            // The contact's address becomes the email and its related name becomes
                            // the description, cut to 100 characters.
                            AddListViewItem( ref lvNotExcluded, currentEmailAddress.Address, currentEmailAddress.RelatedName );
                        }
                    }
                }
            }
            finally
            {
                lvNotExcluded.EndUpdate();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        private void Changed()
        {
            changed = true;
        }

        private void lvExclude_DoubleClick( object sender, EventArgs e )
        {
            // Both list views share this handler. The sender decides the direction, so a
            // double-click moves the selected rows to the other side.
            if ( sender is System.Windows.Forms.ListView )
            {
                if ( (System.Windows.Forms.ListView)sender == lvNotExcluded )
                {
                    MoveSelectedCRMToExclude();
                }
                else
                    if ( (System.Windows.Forms.ListView)sender == lvExclude )
                {
                    MoveSelectedExcludeToCRM();
                }
            }
        }

        public void UpdateExcludeList()
        {
            if ( changed && currentConfiguration != null )
            {
                try
                {
                    ExcludeItem exItem = null;
                    // The hashtable is cleared before it is rebuilt. An exception part-way through
                    // leaves it holding only the rows added so far and skips the save.
                    currentConfiguration.hshTblExcludeList.Clear();
                    foreach ( System.Windows.Forms.ListViewItem lvItem in lvExclude.Items )
                    {
                        if ( lvItem.Tag is ExcludeItem )
                        {
                            exItem = (ExcludeItem)lvItem.Tag;

                            // Keys are emails, so when two rows share an email, the first one in
                            // view order is kept.
                            if ( !currentConfiguration.hshTblExcludeList.ContainsKey( exItem.Email ) )
                            {
                                currentConfiguration.hshTblExcludeList.Add( exItem.Email, exItem );
                            }
                        }
                    }
                    // Persists the rebuilt hashtable. A failure here or above is reported through
                    // ShowErrMsg rather than thrown to the host.
                    currentConfiguration.SaveExcludeList();
                }
                catch ( Exception ex )
                {
                    currentConfiguration.ShowErrMsg( "Unable to properly save exclude list.\r\n\r\nReason: " + ex.Message );
                }
            }
        }
    }
}
