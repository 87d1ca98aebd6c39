/*
 * Shows a 16×16 required-field icon beside another control and checks that the control has a
 * value. Assigning ControlToValidate hooks the target's Move and Resize events so the icon stays
 * just to its right, vertically centred, and places the icon in the target's parent. Reading
 * IsValid tests the target's value for emptiness and switches the icon and tooltip between the
 * error state, which shows Text, and the neutral required state.
 */
using System;
using System.Windows.Forms;
using SolvoTro.Properties;
using Infragistics.Win.UltraWinToolTip;

namespace SolvoTro
{
    public class RequiredFieldValidator : System.Windows.Forms.UserControl, Mesa.IFieldValidator
    {
        #region .: Private Vars :.
        private Mesa.CBControlBase _controlToValidate = null;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBox;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager;
        /// <summary>
        /// Tooltip shown in the error state; the neutral state always shows its own fixed text.
        /// </summary>
        private string _text = "Field cannot be blank"; //default
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region .: Public Properties :.
        public Mesa.CBControlBase ControlToValidate
        {
            get { return _controlToValidate; }
            set
            {
                // The target must already have a parent, since the icon adds itself to that
                // parent's Controls. Assigning again subscribes the handlers again without
                // removing the old ones.
                _controlToValidate = value;
                _controlToValidate.Resize += new EventHandler(OnControlToValidateResize);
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

        private void PositionBuddyControl()
        {
            // Placed 2 pixels to the right of the target and centred vertically. For example, a
            // target at (100, 10) sized 150×21 puts the icon at (252, 12).
            Location = new System.Drawing.Point(_controlToValidate.Location.X + _controlToValidate.Size.Width + 2, 
                _controlToValidate.Location.Y + (_controlToValidate.Size.Height - Size.Height) / 2);
        }       

        public bool IsValid
        {
            get
            {
                // Reading this property has side effects: each check updates the icon and tooltip.
                if(MesaUtilities.MesaUtilsBase.ValueIsEmpty(_controlToValidate.Value))
                {
                    ShowError();
                    return false;
                }
                else
                {
                    ClearError();
                    return true;
                }
            }
        }

        public override string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        #endregion
        #region .: Constructors :.
        public RequiredFieldValidator()
        {
            Size = new System.Drawing.Size(16, 16);
            // This call is required by the Win Form Designer.
            InitializeComponent();
            // Starts in the neutral required state rather than with the designer's image.
            ClearError();
        }
       
        #endregion
        #region .: Handlers :.

        private void ShowError()
        {
            UltraToolTipInfo info = new UltraToolTipInfo();
            info.ToolTipText = _text;
            ultraToolTipManager.SetUltraToolTip(ultraPictureBox, info);
            // The error image replaces the required image; ClearError switches it back.
            ultraPictureBox.Image = Resources.Validation;
        }

        private void ClearError()
        {
            UltraToolTipInfo info = new UltraToolTipInfo();
            info.ToolTipText = "Required field";
            ultraToolTipManager.SetUltraToolTip(ultraPictureBox, info);
            ultraPictureBox.Image = Resources.Requiered;
        }
        #endregion
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequiredFieldValidator));
            this.ultraPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.ultraToolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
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
            // RequiredFieldValidator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraPictureBox);
            this.Name = "RequiredFieldValidator";
            this.Size = new System.Drawing.Size(16, 16);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
