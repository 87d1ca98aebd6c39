/*
 * Serves as the base user control for form fields. It holds the owning form view and, once FieldId
 * is set, the object type, item type and parent item type that the shared request manager parses
 * from that id. Subclasses override Value, CanSave, ReadOnly, Initialize, Clear and KeyChange; the
 * base versions store the view, allow saving, report not read-only and otherwise do nothing. Set
 * FieldId before reading the type properties, because they keep their defaults until then.
 */
using System.ComponentModel;
using System.Windows.Forms;

using ElneVik;
using MesaApi;
using Domain;

namespace Mesa
{
    public class CBControlBase : UserControl, ICBControl
    {
        #region members defined here
        private IFormView _view = null;
        private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;

        // Parse these from the field id if it is entered
        protected int _objectType = 0;
        protected int _itemType = 0;
        /// <summary>
        /// Starts at -1 rather than 0 and keeps that value until a field id is parsed.
        /// </summary>
        protected int _parentItemType = -1;

        // passed in from designer
        protected string _fieldId = string.Empty;
        #endregion

        #region properties defined here
        /// <summary>
        /// Hidden from the property grid and not serialized by the designer; the view is supplied
        /// at run time through this setter or through Initialize.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFormView View
        {
            get { return _view; }
            set { _view = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ObjectType
        {
            get { return _objectType; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ItemType
        {
            get { return _itemType; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ParentItemType
        {
            get { return _parentItemType; }
        }

        [Browsable(true), Category("Information"), DefaultValue(null),
        Description("Field identifier"), DisplayName("Field ID")]
        public string FieldId
        {
            get { return _fieldId; }
            // Every assignment, including one from designer code, re-parses the id and overwrites
            // all three type fields.
            set
            {
                _fieldId = value;
                ParseFieldId();
            }
        }

        public virtual object Value { get; set; }

        public virtual bool CanSave
        {
            get { return true; }
        }

        public virtual bool ReadOnly
        {
            get { return false; }
            // The base setter discards the value, so ReadOnly stays false unless a subclass
            // overrides both accessors.
            set { }
        }

        /// <summary>
        /// Forwards to the control's own Validating event, so handlers added through ICBControl run
        /// during normal WinForms validation.
        /// </summary>
        event CancelEventHandler ICBControl.Validating
        {
            add { this.Validating += value; }
            remove { this.Validating -= value; }
        }

        #endregion

        #region methods defined here

        /// <summary>
        /// The base version keeps only the view; objectType and dataObject are ignored here.
        /// </summary>
        public virtual void Initialize(IFormView view, int objectType, object dataObject)
        {
            _view = view;
        }

        public virtual void Clear() { }

        protected void ParseFieldId()
        {
            // The out arguments write straight into the protected fields, replacing their
            // defaults.
            _requestManager.ParseFieldId(_fieldId, out _objectType, out _itemType, out _parentItemType);
        }

        public virtual void KeyChange(object sender, KeyEventArgs e) { }

        #endregion
    }
}
