/*
 * Shows a modal picker that lists several contacts sharing one email address and returns the
 * chosen ones through the same text property. Before showing the form, the caller sets
 * ContactsList to newline-separated records, each holding an email, a name and a tag separated by
 * tabs. On Load those records become list rows. Pressing OK overwrites the property with the
 * selected rows in the same format. Pressing Close leaves the property as the caller set it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;

namespace DormeNo
{
    [System.Runtime.InteropServices.ComVisible( false )]
    public class MesaDuplicateSelectContactsForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Label label1;
        private UltraButton ultrabtnCancel;
        private UltraButton ultrabtnOk;
        private System.Windows.Forms.ListView lvContacts;
        /// <summary>
        /// Holds the caller's records until Load parses them, and afterwards the OK selection.
        /// Because it starts empty, an unset form shows no rows.
        /// </summary>
        private string contactsList = string.Empty;

        public MesaDuplicateSelectContactsForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager( typeof( MesaDuplicateSelectContactsForm ) );
            this.lvContacts = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this.ultrabtnCancel = new UltraButton();
            this.ultrabtnOk = new UltraButton();
            base.SuspendLayout();
            //
            // lvContacts
            //
            this.lvContacts.Location = new System.Drawing.Point( 5, 44 );
            this.lvContacts.Name = "lvContacts";
            this.lvContacts.Size = new System.Drawing.Size( 294, 157 );
            this.lvContacts.TabIndex = 0;
            this.lvContacts.UseCompatibleStateImageBehavior = false;
            //
            // label1
            //
            this.label1.Location = new System.Drawing.Point( 5, 9 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 290, 28 );
            this.label1.TabIndex = 0;
            this.label1.Text = "Multiple contacts were found for the Email Address.  Select a specific contact to be related to the email.";
            //
            // ultrabtnCancel
            //
            this.ultrabtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ultrabtnCancel.Location = new System.Drawing.Point( 225, 208 );
            this.ultrabtnCancel.Name = "ultrabtnCancel";
            this.ultrabtnCancel.Size = new System.Drawing.Size( 75, 23 );
            this.ultrabtnCancel.TabIndex = 2;
            this.ultrabtnCancel.Text = "&Close";
            this.ultrabtnCancel.Click += new System.EventHandler( this.ultrabtnCancel_Click );
            //
            // ultrabtnOk
            //
            this.ultrabtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ultrabtnOk.Location = new System.Drawing.Point( 147, 208 );
            this.ultrabtnOk.Name = "ultrabtnOk";
            this.ultrabtnOk.Size = new System.Drawing.Size( 75, 23 );
            this.ultrabtnOk.TabIndex = 1;
            this.ultrabtnOk.Text = "&OK";
            this.ultrabtnOk.Click += new System.EventHandler( this.ultrabtnOk_Click );
            //
            // MesaDuplicateSelectContactsForm
            //
            this.AcceptButton = this.ultrabtnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
            this.CancelButton = this.ultrabtnCancel;
            this.ClientSize = new System.Drawing.Size( 304, 238 );
            this.Controls.Add( this.ultrabtnCancel );
            this.Controls.Add( this.ultrabtnOk );
            this.Controls.Add( this.label1 );
            this.Controls.Add( this.lvContacts );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MesaDuplicateSelectContactsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Contact";
            this.Load += new System.EventHandler( this.MesaDuplicateSelectContactsForm_Load );
            base.ResumeLayout( false );
        }
        #endregion

        private void MesaDuplicateSelectContactsForm_Load( object sender, System.EventArgs e )
        {
            try
            {
                string[] arrayContacts = contactsList.ToLower().Split( '\n' );

                lvContacts.Columns.Clear();
                lvContacts.View = System.Windows.Forms.View.Details;
                lvContacts.FullRowSelect = true;
                lvContacts.Columns.Add( "Email", 100, System.Windows.Forms.HorizontalAlignment.Left );
                lvContacts.Columns.Add( "Name", 250, System.Windows.Forms.HorizontalAlignment.Left );

                for ( int i = 0; i < arrayContacts.Length; i++ )
                {
                    string[] oneContact = arrayContacts[i].ToLower().Split( '\t' );

                    // Records with a blank email, such as the empty one after a final newline, are
                    // skipped. A non-blank record with fewer than three fields throws, and the
                    // empty catch stops filling there, keeping the rows added so far.
                    if ( oneContact[0].ToString().Trim().Length > 0 )
                    {
                        System.Windows.Forms.ListViewItem newItem = lvContacts.Items.Add( oneContact[0].ToString() );
                        newItem.SubItems.Add( oneContact[1].ToString() );
                        // The third field is kept in Tag so that OK can write it back unchanged.
                        newItem.Tag = oneContact[2].ToString();
                    }
                }

            }
            catch
            {
            }

        }

        public string ContactsList
        {
            get { return contactsList; }
            set { contactsList = value; }
        }

        private void ultrabtnOk_Click( object sender, System.EventArgs e )
        {
            // Cleared first so the result holds only the selection. With nothing selected, the
            // dialog still returns OK with an empty string.
            ContactsList = string.Empty;
            try
            {
                for ( int i = 0; i < lvContacts.SelectedIndices.Count; i++ )
                {
                    // Each selected row becomes email, name and tag joined by tabs and ended with
                    // a newline, the same shape that Load parses.
                    ContactsList += lvContacts.SelectedItems[i].SubItems[0].Text + "\t" + lvContacts.SelectedItems[i].SubItems[1].Text + "\t" + lvContacts.SelectedItems[i].Tag + "\n";
                }
            }
            catch ( Exception ex )
            {
                Mesa.CustomExceptionHandler.HandleException( ex );
                MesaUtilities.MesaUtils.ShowFormatedErrMsg( "A problem was encountered while pressing the Ok button on the select contact form.  Here is the error information: " + ex.Message );
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void ultrabtnCancel_Click( object sender, System.EventArgs e )
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
    }
}
