/*
 * An email address field built on CBControlBase, with a single text editor that always shows the
 * address as an underlined blue link. A Ctrl+click inside the editor asks the form view from the
 * base class to send mail to the address. The cursor becomes a hand while Ctrl is held over
 * non-empty text, and is updated through KeyChange, mouse entry and after sending. The tooltip
 * shows the address and a hint, and is suppressed when the field is empty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ElneVik;
using MesaUtilities;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTabs;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;


namespace Mesa
{
    public partial class EmailControl : CBControlBase
    {
        /// <summary>
        /// Last Ctrl state applied to the cursor; AdjustCursor changes the cursor only when the
        /// state changes.
        /// </summary>
        private bool _keyDown = false;
        /// <summary>
        /// Keeps toolTip1_Popup from running its body again while it is setting the tooltip text.
        /// </summary>
        private bool _settingToolTip = false;
        /// <summary>
        /// The data object given to Initialize, or null when that object is not a MesaApiUi.
        /// </summary>
        private MesaApiUi _mesaApiUi = null;

        #region Public Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object Value
        {
            // The getter always returns the editor's string; the setter converts any object
            // through MesaUtilsBase.ParseString first.
            get { return txtEMailAddress.Text; }
            set { txtEMailAddress.Text = MesaUtilsBase.ParseString(value); }
        }

        [DefaultValue(false), Description("Specifies whether the control is editable.")]
        public override bool ReadOnly
        {
            get { return txtEMailAddress.ReadOnly; }
            set {txtEMailAddress.ReadOnly = value; }
        }

        #endregion

        #region Constructor

        public EmailControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        public override void Initialize(IFormView view, int objectType, object dataObject)
        {
            // The base initialization runs before the data object is stored.
            base.Initialize(view, objectType, dataObject);

            _mesaApiUi = dataObject as MesaApiUi;
        }

        public override void Clear()
        {
            txtEMailAddress.Text = String.Empty;
        }

        public override void KeyChange(object sender, KeyEventArgs e)
        {
            // Only the Ctrl key changes the cursor; all other keys are ignored.
            if (e.KeyCode == Keys.ControlKey)
            {
                AdjustCursor();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Unlike the URL control's version, this always runs, because every address is treated as
        /// a link.
        /// </summary>
        private void AdjustCursor()
        {
            bool ctrldown = MesaUtils.CtrlKeyPressed();

            if (ctrldown != _keyDown)
            {
                _keyDown = ctrldown;

                txtEMailAddress.Cursor = null;

                if (ctrldown && String.IsNullOrEmpty(txtEMailAddress.Text) == false)
                    txtEMailAddress.Cursor = Cursors.Hand;
                else
                    txtEMailAddress.Cursor = Cursors.IBeam;
            }
        }

        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {
            if (!_settingToolTip)
            {
                // An empty field cancels the popup; otherwise the address is shown with the
                // Ctrl+click hint.
                if (!String.IsNullOrEmpty(txtEMailAddress.Text))
                {
                    _settingToolTip = true;

                    var toolTip = $"{txtEMailAddress.Text}{Environment.NewLine}CTRL + click to follow link";
                    toolTip1.SetToolTip(txtEMailAddress, toolTip);

                    _settingToolTip = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void txtEMailAddress_MouseUp(object sender, MouseEventArgs e)
        {
            // Mail is sent only with a view available, Ctrl held, and the release point inside the
            // editor, so releasing outside it does nothing.
            if ((View != null)
                && MesaUtils.CtrlKeyPressed()
                && MesaUtils.IsInsideControl(e.X, e.Y, txtEMailAddress))
            {
                View.SendEmail(txtEMailAddress.Text);
                AdjustCursor();
            }
        }

        private void txtEMailAddress_ControlAdded(object sender, ControlEventArgs e)
        {
            // Inner controls created by the editor get the same MouseUp handler, so a Ctrl+click
            // on them also sends mail.
            e.Control.MouseUp += new MouseEventHandler(txtEMailAddress_MouseUp);
        }

        private void txtEMailAddress_ControlRemoved(object sender, ControlEventArgs e)
        {
            e.Control.MouseUp -= new MouseEventHandler(txtEMailAddress_MouseUp);
        }
        
        private void txtEMailAddress_MouseEnter(object sender, EventArgs e)
        {
            AdjustCursor();
        }

        #endregion

    }
}
