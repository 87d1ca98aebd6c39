/*
 * Wraps a plain text editor and a combo editor, and only one of them is visible at a time: the
 * combo is shown when it has items or when URL mode is on. Value reads from whichever editor is
 * shown and writes to both, so the text survives a switch between them. In URL mode the text is
 * styled as a link, the tooltip shows the text with a hint, the cursor turns to a hand while Ctrl
 * is held, and a Ctrl+click opens the text through the shell as an http or https address.
 * ValueChanged is forwarded only from the visible editor.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using ElneVik;

using MesaUtilities;

using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTabs;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;

namespace Mesa
{
    [DefaultEvent("ValueChanged")]
    public partial class CBTextControl : UserControl
    {
        /// <summary>
        /// Last Ctrl state seen by AdjustCursor; the cursors are only rewritten when the current
        /// state differs from this, so repeated calls with an unchanged key state do nothing.
        /// </summary>
        private bool _keyDown = false;
        /// <summary>
        /// Set while toolTip1_Popup is itself calling SetToolTip, so that the handler's body is
        /// skipped if it runs again during those calls.
        /// </summary>
        private bool _settingToolTip = false;

        #region Events

        /// <summary>
        /// Raised by OnValueChanged with this control as the sender, not the inner editor.
        /// </summary>
        [Description("Raised when the control's value has changed.")]
        public event EventHandler ValueChanged;

        #endregion

        #region Private Data Members

        /// <summary>
        /// Read by Control_MouseWheel; when true, wheel input on the inner controls is swallowed
        /// even if the combo has a dropdown button.
        /// </summary>
        private bool disableScrollWheel = false;
        /// <summary>
        /// Besides styling, this flag makes DropDownEnabled true, so URL mode always uses the combo
        /// editor even when it has no items.
        /// </summary>
        private bool isURLControl = false;
        #endregion

        #region Public Properties

        [DefaultValue(false), Description("Specifies whether the control is editable.")]
        public bool ReadOnly
        {
            // The getter reads only txtEditor; the setter keeps both editors in step, so the two
            // stay equal unless changed directly.
            get { return txtEditor.ReadOnly; }
            set
            {
                txtEditor.ReadOnly = value;
                cboEditor.ReadOnly = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisableScrollWheel
        {
            get { return disableScrollWheel; }
            set { disableScrollWheel = value; }
        }

        [DefaultValue(false), Description("Specifies whether the control is a URL control.")]
        public bool IsURLControl
        {
            get { return isURLControl; }
            // SetupURLControl restyles both editors and calls ShowAppropriateControl, so this
            // setter can switch which editor is visible.
            set { isURLControl = value; SetupURLControl(); }
        }

        [DefaultValue(""), Description("The current text in the editor.")]
        public string Value
        {
            get 
            { 
                // Uses the same test as ShowAppropriateControl, so the text always comes from the
                // editor currently shown.
                if (DropDownEnabled())
                    return cboEditor.Text;
                
                return txtEditor.Text;
            }

            set
            {
                // Both editors are written so the hidden one already holds the text if FillCombo
                // or IsURLControl later switches editors.
                txtEditor.Text = value;
                cboEditor.Text = value;

                // Uncheck the "select all" setting that gets turned
                // on when the value is set
                txtEditor.Select(0, 0);
                cboEditor.Select(0, 0);
            }
        }

        [DefaultValue(false), Description("Specifies whether the control supports multiple lines of text.")]
        public bool Multiline
        {
            get {return txtEditor.Multiline;}
            // Applies to the text editor only; the combo editor stays single-line.
            set { txtEditor.Multiline = value; }
        }

        #endregion

        #region Constructor

        public CBTextControl()
        {
            // FillCombo(null) empties the combo, so visibility at first depends only on URL mode;
            // SetupURLControl then applies the normal styling and tooltip state.
            InitializeComponent();
            FillCombo(null);
            SetupURLControl();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Mirror of cboEditor_ControlAdded: detaches the handlers from an inner control leaving
        /// either editor.
        /// </summary>
        private void cboEditor_ControlRemoved(object sender, ControlEventArgs e)
        {
            e.Control.MouseUp -= new MouseEventHandler(CBTextControl_MouseUp);
            e.Control.MouseWheel -= new MouseEventHandler(Control_MouseWheel);
        }

        /// <summary>
        /// Shared by both editors: inner controls the editors create get the MouseUp and MouseWheel
        /// handlers, so Ctrl+click and wheel suppression also work when the pointer is over those
        /// inner controls.
        /// </summary>
        private void cboEditor_ControlAdded(object sender, ControlEventArgs e)
        {
            e.Control.MouseUp += new MouseEventHandler(CBTextControl_MouseUp);
            e.Control.MouseWheel += new MouseEventHandler(Control_MouseWheel);
        }

        private void Control_MouseWheel(object sender, MouseEventArgs e)
        {
            HandledMouseEventArgs h = e as HandledMouseEventArgs;

            // Only wheel events that can be marked handled are touched, and never while the
            // dropdown list is open, so scrolling the list still works.
            if (h != null && cboEditor.DroppedDown == false)           // Adjust mouse wheel (to eliminate changing the value without user input)
            {
                if ((cboEditor.DropDownButtonDisplayStyle == ButtonDisplayStyle.Never)
                    || (disableScrollWheel == true))
                {
                    // Marking the event handled stops the editor from stepping through items; the
                    // event is then passed to this control's own wheel handling instead.
                    h.Handled = true;
                    base.OnMouseWheel(e);
                }
            }
        }

        public void Clear()
        {
            // Unlike the Value setter, this does not reset the selection.
            txtEditor.Text = String.Empty;
            cboEditor.Text = String.Empty;
        }

        private void SetupURLControl()
        {
            // Mitigate messing with the cboEditor directly by initializing an ItemAppearance
            cboEditor.ItemAppearance.FontData.Underline = DefaultableBoolean.False;

            DefaultableBoolean underline = DefaultableBoolean.False;
            Color color = Color.Black;

            if (isURLControl == true)
            {
                underline = DefaultableBoolean.True;
                color = Color.Blue;

                // Both editors are registered with the tooltip; the text actually shown is built
                // in toolTip1_Popup.
                toolTip1.SetToolTip(txtEditor, "Test");
                toolTip1.SetToolTip(cboEditor, "Test");
            }
            else
            {
                // Clears both registrations, so no tooltip appears outside URL mode.
                toolTip1.RemoveAll();
            }

            txtEditor.Appearance.FontData.Underline = underline;
            cboEditor.Appearance.FontData.Underline = underline;       

            txtEditor.Appearance.ForeColor = color;
            cboEditor.Appearance.ForeColor = color;

            ShowAppropriateControl();
        }

        private void VisitWebPage(string url)
        {
            Process p = new Process();
            p.StartInfo.UseShellExecute = true;
            // ToWebAddress throws ArgumentException for text it cannot turn into an http or https
            // address; CBTextControl_MouseUp catches it.
            p.StartInfo.FileName = ToWebAddress(url);
            p.Start();

            // Re-evaluates the cursor after the browser launch, since the Ctrl state may have
            // changed meanwhile.
            AdjustCursor();
        }

        private static string ToWebAddress(string url)
        {
            Uri uri;
            string text = url.Trim();

            // An absolute http or https address is returned in its normalized absolute form.
            if (Uri.TryCreate(text, UriKind.Absolute, out uri) && IsWebScheme(uri))
                return uri.AbsoluteUri;

            // Addresses entered without a scheme are opened as http links
            if (Uri.TryCreate(String.Format("http://{0}", text), UriKind.Absolute, out uri) && IsWebScheme(uri)
                && !String.IsNullOrEmpty(uri.Host))
                return uri.AbsoluteUri;

            // Reached when the text is neither an absolute web address nor a valid host once
            // prefixed with http.
            throw new ArgumentException(String.Format("'{0}' is not a web address.", url));
        }

        private static bool IsWebScheme(Uri uri)
        {
            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
        }

        private void CBTextControl_MouseUp(object sender, MouseEventArgs e)
        {
            // A link is followed only in URL mode, with non-empty text and Ctrl held on mouse
            // release; any failure is shown as an error message instead of propagating.
            if (isURLControl && String.IsNullOrEmpty(Value) == false && MesaUtils.CtrlKeyPressed())
            {
                try
                {
                    VisitWebPage(Value);
                }
                catch (Exception ex)
                {
                    MesaUtils.ShowErrMsg(ex.Message);
                }
            }
        }

        #endregion

        #region Internal Methods

        internal void FillCombo(List<SchemaItemValue> values)
        {
            // BeginUpdate and EndUpdate batch the item changes into one repaint.
            cboEditor.BeginUpdate();
            
            cboEditor.Items.Clear();

            // A null or empty list leaves the combo empty; otherwise a blank first entry lets the
            // user choose no value, and the labels follow in list order, so three values give four
            // items.
            if (values != null && values.Count > 0)
            {
                cboEditor.Items.Add(String.Empty, String.Empty);

                for (int i = 0; i < values.Count; i++)
                    cboEditor.Items.Add(values[i].Label, values[i].Label);
            }

            cboEditor.EndUpdate();

            // Adding or removing items can change DropDownEnabled, so the visible editor is chosen
            // again.
            ShowAppropriateControl();
        }

        private void ShowAppropriateControl()
        {
            if (DropDownEnabled())
            {
                txtEditor.Visible = false;
                cboEditor.Visible = true;
                cboEditor.Dock = DockStyle.Fill;

                // With items, the button appears on hover; URL mode with no items gets no button,
                // which Control_MouseWheel also treats as a reason to swallow the wheel.
                if (cboEditor.Items.Count > 0)
                    cboEditor.DropDownButtonDisplayStyle = ButtonDisplayStyle.OnMouseEnter;
                else
                    cboEditor.DropDownButtonDisplayStyle = ButtonDisplayStyle.Never; // Mitigate cboEditor.URL = "http://..." code without items
            }
            else
            {
                cboEditor.Visible = false;
                txtEditor.Visible = true;
                txtEditor.Dock = DockStyle.Fill;
            }
        }

        private bool DropDownEnabled()
        {
            // True with any item in the combo or in URL mode; decides both visibility and which
            // editor Value reads.
            return (cboEditor.Items.Count > 0 || isURLControl);
        }
        
        private void CBTextControl_Leave(object sender, EventArgs e)
        {
            // Uncheck the "select all" setting that gets turned
            // on when the control loses focus
            txtEditor.Select(0, 0);
            cboEditor.Select(0, 0);
        }

        /// <summary>
        /// The Value setter writes both editors, and checking Visible forwards only the shown
        /// editor's change, not the hidden one's. Off the UI thread the event is queued with
        /// BeginInvoke rather than raised directly.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            Control myControl = sender as Control;

            if (myControl != null && myControl.Visible == true
                && ValueChanged != null)
            {
                if (InvokeRequired)
                    BeginInvoke(ValueChanged, this, e);
                else
                    ValueChanged(this, e);
            }
        }

        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {
            if (!_settingToolTip)
            {
                // An empty value cancels the popup, so no tooltip is shown for empty text.
                string v = Value;

                if (!String.IsNullOrEmpty(v))
                {
                    _settingToolTip = true;

                    // Shows the current text, then a second line with the Ctrl+click hint; both
                    // editors get the same text.
                    var toolTip = $"{v}{Environment.NewLine}CTRL + click to follow link";

                    toolTip1.SetToolTip(txtEditor, toolTip);
                    toolTip1.SetToolTip(cboEditor, toolTip);

                    _settingToolTip = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Does nothing outside URL mode. Example: Ctrl pressed with non-empty text gives the hand
        /// cursor; once Ctrl is released, the next call changes _keyDown back and sets the I-beam
        /// cursor.
        /// </summary>
        public void AdjustCursor()
        {
            if (isURLControl)
            {
                bool ctrldown = MesaUtils.CtrlKeyPressed();

                if (ctrldown != _keyDown)
                {
                    _keyDown = ctrldown;

                    txtEditor.Cursor = null;
                    cboEditor.Cursor = null;

                    string local = Value;

                    if (ctrldown && String.IsNullOrEmpty(local) == false)
                    {
                        txtEditor.Cursor = Cursors.Hand;
                        cboEditor.Cursor = Cursors.Hand;
                    }
                    else
                    {
                        txtEditor.Cursor = Cursors.IBeam;
                        cboEditor.Cursor = Cursors.IBeam;
                    }
                }
            }
        }

        private void CBTextControl_MouseEnter(object sender, EventArgs e)
        {
            // Entering the control rechecks Ctrl, because key changes made while the pointer was
            // elsewhere were not seen.
            AdjustCursor();
        }

        #endregion

    }
}
