/*
 * A base user control for pickers that hold a NameGuidType value plus a separate item value and
 * talk to their host through events. SetValue stores the value and a second object as the
 * original, marking Loading while ShowCurrentValue, a subclass hook, redraws it;
 * RevertToOriginalNameType goes back to that original. Setting ItemValue raises ValueChanged and,
 * when RelateSelection is on, asks MesaDataWork handlers to reload from the new object id.
 * ResetData clears both values and calls the Clear hook.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PrivaNo;
using MesaUtilities;

namespace Mesa
{
    public class MesaControlBase : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Handlers receive a MesaWorkEventArgs and can report back through its Result.
        /// </summary>
        public event MesaDataEventHandler MesaDataWork = null;
        public event ValueChangedEventHandler ValueChanged = null;
        public event LostFocusEventHandler LostFocusNow = null;

        #region Private Member Variables

        protected MesaApiUi mesaApiUi = null;
        private bool notLoggedInErrorShown = false;
        /// <summary>
        /// The value as last given to SetValue, kept for RevertToOriginalNameType.
        /// </summary>
        protected NameGuidType originalNameType = null;
        private object originalItemValue = null;
        private System.ComponentModel.Container components = null;
        private bool modified = false;
        /// <summary>
        /// Starts true and stays true until the first SetValue or ResetData finishes, so subclasses
        /// can tell loading from user edits.
        /// </summary>
        private bool loading = true;
        protected NameGuidType curValue = new NameGuidType();
        private bool usePrimaryViewFirst = true;
        private bool usePrimaryViewLast = false;
        private bool limitSubTypeSelection = false;
        private bool limitSubTypeAccept = false;
        private bool relateSelection = false;
        /// <summary>
        /// Object id seen by the last ItemValue set; a reload is requested only when the new id
        /// differs from it.
        /// </summary>
        private Guid lastRelatedId = Guid.Empty;
        /// <summary>
        /// By default item values are Guids, and the objects shown are address book names with no
        /// sub type filter.
        /// </summary>
        private int itemValueType = (int)CBItemType.GuidItem;
        private object itemValue = null;
        private int showObjectType = (int)CBObjectType.AddressBook;
        private int showObjectSubType = 0;
        private int showItemType = (int)CBItemType.NameItem;

        #endregion

        #region Constructor
        public MesaControlBase()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #endregion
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

        #region Component Designer generated code
        private void InitializeComponent()
        {
            // 
            // MesaControlBase
            // 
            this.BackColor = Color.FromArgb(216, 228, 248);
            this.Name = "MesaControlBase";
            this.Size = new System.Drawing.Size(109, 70);

        }
        #endregion

        [Browsable(false)]
        public bool Modified
        {
            get { return this.modified; }
            set { this.modified = value; }
        }

        [Browsable(false)]
        public bool Loading
        {
            get { return this.loading; }
        }

        [Browsable(false)]
        public virtual NameGuidType Value
        {
            get { return curValue; }
        }

        /// <summary>
        /// curValue and originalNameType are two new objects, one built from the argument and one
        /// from curValue. Loading is true only while ShowCurrentValue runs.
        /// </summary>
        public void SetValue(NameGuidType nameType)
        {
            try
            {
                curValue = new NameGuidType(nameType);
                originalNameType = new NameGuidType(curValue);
                loading = true;
                ShowCurrentValue();
                loading = false;
            }
            catch 
            {
            }
        }

        protected virtual void ShowCurrentValue()
        {
        }

        public bool UsePrimaryViewFirst
        {
            get { return this.usePrimaryViewFirst; }
            set { this.usePrimaryViewFirst = value; }
        }

        public bool UsePrimaryViewLast
        {
            get { return this.usePrimaryViewLast; }
            set { this.usePrimaryViewLast = value; }
        }

        public bool LimitSubTypeSelection
        {
            get { return this.limitSubTypeSelection; }
            set { this.limitSubTypeSelection = value; }
        }

        public bool LimitSubTypeAccept
        {
            get { return this.limitSubTypeAccept; }
            set { this.limitSubTypeAccept = value; }
        }

        public bool RelateSelection
        {
            get { return this.relateSelection; }
            set { this.relateSelection = value; }
        }

        /// <summary>
        /// Uses the virtual Value, so a subclass's override decides validity.
        /// </summary>
        public bool RelatedToObject
        {
            get { return Value.IsValid; }
        }

        public Guid LastRelatedId
        {
            get { return this.lastRelatedId; }
        }

        public int ItemValueType
        {
            get { return this.itemValueType; }
            set { this.itemValueType = value; }
        }

        [Browsable(false)]
        public object ItemValue
        {
            get 
            { 
                return this.itemValue; 
            }
            // Each set raises ValueChanged with Value, the NameGuidType, not the new item value.
            // Because lastRelatedId is updated on every set, setting the same non-empty id twice
            // with RelateSelection on reloads only the first time.
            set 
            { 
                this.itemValue = value;
                this.originalItemValue = this.itemValue;
                if (this.ValueChanged != null)
                    this.ValueChanged(this, new MesaWorkEventArgs(MesaWorkType.NotifyOfValueChange, Value));
                Guid guidVal = MesaUtilsBase.ParseGuid(this.ItemValue);
                if (NeedToRelate(guidVal)) RelateToObjIdValue(guidVal);
                this.lastRelatedId = guidVal;
            }
        }

        /// <summary>
        /// Returns false for an empty id or when no handler is attached, otherwise true when a
        /// handler left Result above 0.
        /// </summary>
        private bool RelateToObjIdValue(Guid mesaObjId)
        {
            bool success = false;

            if (Guid.Empty == mesaObjId)
                return success;

            if (MesaDataWork != null)
            {
                MesaWorkEventArgs e = new MesaWorkEventArgs(MesaWorkType.ReLoadFromObject, mesaObjId);
                MesaDataWork(e);
                success = e.Result > 0;
            }

            return success;
        }

        public void DoMesaDataWork(MesaWorkType mesaWorkType, object data)
        {
            if (MesaDataWork != null)
            {
                MesaWorkEventArgs e = new MesaWorkEventArgs(mesaWorkType, data);
                MesaDataWork(e);
            }
        }

        /// <summary>
        /// True only when RelateSelection is on, the id is not empty and it differs from the last
        /// related id.
        /// </summary>
        private bool NeedToRelate(Guid mesaObjId)
        {
            bool relate = false;
            if (this.RelateSelection)
                if (Guid.Empty != mesaObjId)
                {
                    relate = mesaObjId != lastRelatedId;
                }

            return relate;
        }

        public int ShowObjectType
        {
            get { return this.showObjectType; }
            set { this.showObjectType = value; }
        }

        public int ShowObjectSubType
        {
            get { return this.showObjectSubType; }
            set { this.showObjectSubType = value; }
        }

        public int ShowItemType
        {
            get { return this.showItemType; }
            set { this.showItemType = value; }
        }

        /// <summary>
        /// Runs with Loading true; setting ItemValue to null still goes through its setter and
        /// raises ValueChanged. Clear is the subclass hook for clearing its display.
        /// </summary>
        public void ResetData()
        {
            loading = true;
            Modified = false;
            ItemValue = null;
            if (this.curValue != null)
                this.curValue.Clear();
            if (this.originalNameType != null)
                this.originalNameType.Clear();
            this.originalItemValue = null;
            Clear();
            this.loading = false;
        }

        protected virtual void Clear()
        {
        }

        public virtual void UpdateItemValue()
        {
        }

        protected void SetControlPermissions(bool c,bool r,bool e,bool d)
        {
        }

        public virtual void SetApi(MesaApiUi mesaApiUi)
        {
            this.mesaApiUi = mesaApiUi;
        }

        public void ApplyChanges()
        {
            UpdateItemValue();
        }

        /// <summary>
        /// The value is restored through SetValue, which redraws, while the item value field is set
        /// directly, so no ValueChanged event or reload follows.
        /// </summary>
        protected void RevertToOriginalNameType()
        {
            if (this.originalNameType != null)
                SetValue(this.originalNameType);
            this.itemValue = originalItemValue;
        }

        /// <summary>
        /// The message is shown only when asked for and not already marked as shown.
        /// </summary>
        protected bool ValidApi(bool showErrMsg)
        {
            return MesaApi.ValidAPI(mesaApiUi, showErrMsg && !this.notLoggedInErrorShown);
        }

        /// <summary>
        /// Empty when there is no current value.
        /// </summary>
        public override string ToString()
        {
            string retVal = string.Empty;
            if (curValue != null)
                retVal = curValue.ToString();
            return retVal;
        }

        /// <summary>
        /// Handlers receive null event arguments.
        /// </summary>
        protected void FireLostFocus()
        {
            if (this.LostFocusNow != null)
                this.LostFocusNow(this,null);
        }
        

        protected WinViewBase GetParentPluginControl(Control ctrl)
        {
            // Work our way up till we find either the Plugin Control form, or a control that is a Tab
            // If it's a Tab, we may be in the middle of putting things in the tab that haven't been
            // parented yet, the next level up would be the tabpage control.
           if (ctrl.Parent is GroupBox || ctrl.Parent is Panel || ctrl.Parent is Infragistics.Win.Misc.UltraGroupBox ||
                ctrl.Parent is Infragistics.Win.UltraWinTabControl.UltraTabControl)
                return GetParentPluginControl(ctrl.Parent);

            // Null when there is no parent or when the first non-container parent is not a
            // WinViewBase.
            return ctrl.Parent as WinViewBase;
        }

        /// <summary>
        /// Hook for subclasses to take work from the host; it does nothing here.
        /// </summary>
        public virtual void MesaToPlugin(MesaWorkEventArgs mesaArgs)
        {
        }
    }
}
