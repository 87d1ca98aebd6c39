/*
 * A 16x16 indicator control that sits just to the right of a field control. Calling ShowError
 * gives it a balloon tooltip and an error image. Assigning ControlToValidate hooks the target's
 * Move and Resize events so the indicator follows the target, and adds the indicator to the
 * target's parent. Derived classes supply the validity check, the message and the clearing
 * behaviour by overriding the virtual members.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolTip;

namespace Mesa
{ 
	/// <summary>
	/// Base class for a user control component that validates a field control.
	/// </summary>
	public class FieldValidatorBase : System.Windows.Forms.UserControl, IFieldValidator
	{
        private CBControlBase _controlToValidate;

        public CBControlBase ControlToValidate
        {
            get { return _controlToValidate;}
            // The target must already have a parent when assigned, because the indicator adds
            // itself to Parent.Controls.
            set 
            { 
                _controlToValidate = value;
                _controlToValidate.Resize +=new EventHandler(OnControlToValidateResize);
                _controlToValidate.Move += new EventHandler(OnControlToValidateMove);
                PositionBuddyControl();
                _controlToValidate.Parent.Controls.Add(this);
            }
        }

        private void OnControlToValidateMove(object sender, EventArgs e)
        {
            PositionBuddyControl();
        }

        private void OnControlToValidateResize(object sender, EventArgs e)
        {
            PositionBuddyControl();
        }

        /// <summary>
        /// Places the indicator 2 pixels right of the target and centres it vertically. A target at
        /// (10, 20) sized 100x21 puts the 16x16 indicator at (112, 22), because (21 - 16) / 2
        /// rounds down to 2.
        /// </summary>
        private void PositionBuddyControl()
        {
            this.Location = new Point(
                _controlToValidate.Location.X + _controlToValidate.Size.Width + 2,
                _controlToValidate.Location.Y + ((_controlToValidate.Size.Height - this.Size.Height) / 2));
        }

		#region Constructor and cleanup
		public FieldValidatorBase()
		{
            this.Size = new Size(16, 16);
			InitializeComponent();
			// ClearError is virtual, so a derived override runs here, before the derived
			// constructor's own body has set its fields.
			ClearError();
		}
		#endregion


		#region Methods
		public virtual bool IsValid { get { return false; } }

		public virtual void ShowError()
		{
			// The tooltip text comes from the overridable OnGetToolTipText. Index 1 of the image
			// list is the entry keyed "Validation.png" in InitializeComponent.
			UltraToolTipInfo toolTipInfo	= new UltraToolTipInfo();
			toolTipInfo.ToolTipText			= OnGetToolTipText();

			ultraToolTipManager.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.BalloonTip;
			ultraToolTipManager.SetUltraToolTip(this.ultraPictureBox, toolTipInfo);
			ultraPictureBox.Image = this.imageList.Images[1];
		}

		public virtual string OnGetToolTipText()
		{
			return "Validation failed.";
		}

		public virtual void ClearError()
		{
		}
	
		#endregion

		#region Component Designer generated code

		private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBox;
		private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager;
		private System.Windows.Forms.ImageList imageList;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldValidatorBase));
            this.ultraPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.ultraToolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // ultraPictureBox
            // 
            this.ultraPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this.ultraPictureBox.Image = ((object)(resources.GetObject("ultraPictureBox.Image")));
            this.ultraPictureBox.Location = new System.Drawing.Point(0, 0);
            this.ultraPictureBox.Name = "ultraPictureBox";
            this.ultraPictureBox.Size = new System.Drawing.Size(16, 16);
            this.ultraPictureBox.TabIndex = 0;
            // 
            // ultraToolTipManager
            // 
            this.ultraToolTipManager.ContainingControl = this;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Requiered.bmp");
            this.imageList.Images.SetKeyName(1, "Validation.png");
            // 
            // FieldValidatorBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraPictureBox);
            this.Name = "FieldValidatorBase";
            this.Size = new System.Drawing.Size(16, 16);
            this.ResumeLayout(false);

		}
		#endregion
    }
}
