using System;
using MesaUtilities;
using Domain;
using MesaApi;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace Mesa
{
	[Serializable]
	public class CBDesignerFieldInfo : IComparable<CBDesignerFieldInfo>
	{
		private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;

		#region Properties

		public string Label
		{
			get { return _label; }
			set { _label = value; }
		}

		public Control MainCtrl
		{
			get { return _mainCtrl; }
			set { _mainCtrl = value; }
		}

		public MesaUtilities.FieldType FieldType
		{
			get { return _fieldType; }
			set { _fieldType = value; }
		}

		public List<Control> Controls
		{
			get { return _controls; }
		}

		public int ParentItem
		{
			get { return _parentItem; }
			set { _parentItem = value; }
		}

		public int ItemType
		{
			get { return _itemType; }
			set { _itemType = value; }
		}

		public int ObjectType
		{
			get { return _objectType; }
			set { _objectType = value; }
		}

		public string FieldID
		{
			// Built from object type, parent item and item type, so setting any of them changes
			// the ID and CtrlName.
			get { return MesaSchema.Instance.BuildFieldId(_objectType, _parentItem, _itemType); }
		}

		public string CtrlName
		{
			// Brackets are removed and commas and colons become underscores so the ID is usable as
			// a control name.
			get { return string.Format("fld_{0}", FieldID.Replace("[", "").Replace("]", "").Replace(",", "_").Replace(":", "_")); }
		}

		public bool OnSurface
		{
			get { return _bOnSurface; }
			set { _bOnSurface = value; }
		}

		/// <summary>
		/// Static: changes what the parameterless ToString returns for every instance.
		/// </summary>
		public static void ShowFieldType(bool bTrueFalse)
		{
			_bShowFieldType = bTrueFalse;
		}

		#endregion

		public CBDesignerFieldInfo()
		{
		}

		/// <summary>
		/// Constructor when building the object from a field definition row
		/// </summary>
		/// <param name="dr">A single row in the FieldDefinitions table in the database</param>
		public CBDesignerFieldInfo(DataRow dr)
		{
			_label = MesaUtilsBase.ParseString(dr["label"]);
			_objectType = MesaUtilsBase.ParseInteger(dr["objecttype"], 0);
			_itemType = MesaUtilsBase.ParseInteger(dr["itemtype"], 0);
			// When bulktype is missing it defaults to -1, and that value is cast to ItemCtrlType
			// as it is.
			int bulkType = MesaUtilsBase.ParseInteger(dr["bulktype"], -1);
			string ctsDataType = MesaUtilsBase.ParseString(dr["ctsdatatype"]);
			int validations = MesaUtilsBase.ParseInteger(dr["validations"], 0);

			// When the column is DBNull, _required keeps its default of false.
			if (dr["required"] != DBNull.Value)
				_required = MesaUtilsBase.ParseBoolean(dr["required"], false);


			_fieldType = MesaUtilsBase.FieldTypeGet(_itemType, (ItemCtrlType)bulkType, MesaUtilsBase.GetType(ctsDataType), validations);
		}

		public bool Required
		{
			get { return _required; }
		}
		/// <summary>
		/// Constructor when building the designer components using the MainCtrl Control
		/// </summary>
		/// <param name="objectType">Object type</param>
		/// <param name="control">Main control</param>
		public CBDesignerFieldInfo(int objectType, Control control)
		{
			//Set main Control
			_mainCtrl = control;

			//Set object type
			_objectType = objectType;
			
			//Set field type
			_fieldType = DesignerFields.GetFieldType(control);
			// A class selector is always given item type 2 and the label "Class", and its label
			// control is created here.
			if (control is MesaClassSelector)
			{
				_label = "Class";
				_itemType = 2;
				FieldLabel lblCtrl = CreateLabel(FieldID);
				_controls.Add(lblCtrl);
			}
			else
			{
				switch (_fieldType)
				{
					case MesaUtilities.FieldType.Button:
						_label = control.Text;
						// A button whose text is "..." gets a readable name instead.
						if (_label == "...")
							_label = "Browse button";
						break;
					case MesaUtilities.FieldType.Label:
						_label = control.Text;
						break;
					case MesaUtilities.FieldType.PlugIn:
						_label = ((WinViewBase) control).DesignerName;
						break;
					default:
						_label = control.Text;
						break;
				}
			}
			//Determine label if nothing was detected
			if (_label == String.Empty)
				_label = control.Name;

        }

		/// <summary>
		/// Constructor when building the designer components using a label
		/// </summary>
		/// <param name="control">Main control</param>
		/// <param name="label">Label</param>
		public CBDesignerFieldInfo(Control control, string label)
		{
			//Set main Control
			_mainCtrl = control;

			_label = label;

			_fieldType = DesignerFields.GetFieldType(_mainCtrl);
		}

        #region ToString OVerrides

        /// <summary>
        /// Returns the contents of the object in a lettered format.
        /// </summary>
        /// <returns>The order object, displayed in word notation.</returns>
        /// 
        public override string ToString()
        {
            // Uses the static flag set through ShowFieldType.
            return ToString(Mesa.CBDesignerFieldInfo._bShowFieldType);
        }

        /// <summary>
        /// Returns the contents of the object in a lettered format, and added the field type, if specified.
        /// </summary>
        /// <param name="showFieldType">True if the FieldType string should be added to the Label property.</param>
        /// <returns>The object, displayed in word notation plus optionally the FieldType string.</returns>
        public string ToString(bool showFieldType)
        {
            if (showFieldType)
                return _label + "  (" + _fieldType.ToString () + ")";

            return _label;
        }

        /// <summary>
        /// Returns the contents of the object in a lettered format, and added the field type, if it's type differs from the one specified.
        /// </summary>
        /// <param name="fieldTypeShowing">Current fieldType being displayed.</param>
        /// <returns>
        /// The object, displayed in word notation followed by it's FieldType, if its type does not match 
        /// the fieldTypeShowing parameter.
        /// </returns>
        public string ToString(MesaUtilities.FieldType fieldTypeShowing)
        {
            // The type is appended only when it differs from the type already being shown.
            if (fieldTypeShowing != _fieldType)
                return _label + "  (" + _fieldType.ToString () + ")";

            return _label;
        }
        #endregion

        #region IComparable Implementation
        /// <summary>
		/// Compare of this object to another of the same type
		/// </summary>
		/// <param name="other">Item to compare this object to</param>
		/// <returns>1 if this object is greater, -1 if lesser, 0 if equal</returns>
		public int CompareTo(CBDesignerFieldInfo other)
		{
			// Any instance sorts after null. Labels are compared by the current culture.
			if (other == null)
				return 1;
			else 
				return String.Compare(_label, other.Label);
		}
		#endregion

		#region Builds components used in the designer

		/// <summary>
		/// Creates the controls used by this field and sets the designer name
		/// The control created is based on the fields item and datatype
		/// </summary>
        public void CreateComponents()
        {
            // Item types of zero or less create nothing, and the existing Controls list is kept.
            if (_itemType > 0)
            {
                // Replaces the list, so controls added earlier, such as the class selector label,
                // are dropped.
                _controls = new List<Control>(2) ;

                string fieldID = MesaSchema.Instance.BuildFieldId(_objectType, _parentItem, _itemType) ;

                FieldLabel lblCtrl = CreateLabel (fieldID);

                // Item type 2 always gets a class selector, whatever the field type.
                if (_itemType == 2)
                {
                    MesaClassSelector classSelector = new MesaClassSelector ();

                    classSelector.FieldId = fieldID ;
                    _mainCtrl = classSelector ;
                }
                else
                {
                    // Item types from 1 to 24 are shown as a read-only label. Types of 25 and
                    // above get an editable field control.
                    bool bUsingStaticLabel = (_itemType < 25) ;
                    if ( bUsingStaticLabel )
                    {
                        CBPropertyLabel staticLabel = new CBPropertyLabel () ; 
                        staticLabel.FieldId = fieldID ;
                        //Default text blank
                        staticLabel.Text = string.Empty;

                        _mainCtrl = staticLabel;
                    }
                    else
                    {
                        CBFieldControl ctrl = new CBFieldControl(_fieldType);
                        ctrl.FieldId = fieldID;
                        _mainCtrl = ctrl ;
                    }
                }

                // The name is set after the control is chosen, because every branch replaces
                // _mainCtrl.
                _mainCtrl.Name = CtrlName;

                switch (_fieldType)
                {
                    case MesaUtilities.FieldType.YesNo:
                        // Check boxes are square; every other type is 201 wide. All are 21 high.
                        _mainCtrl.Size = new Size(21, 21);
                        break;
                    default:
                        _mainCtrl.Size = new Size(201, 21);
                        break;
                }

                // The label always comes first in the list, then the main control.
                _controls.Add(lblCtrl);
                _controls.Add(_mainCtrl);
            }

        }


        #endregion

        #region Private Methods

        #region String building methods
		string CreateControlName(string prefix, string fieldID)
		{
			// Unlike CtrlName, colons are kept here.
			return string.Format("{0}_{1}", prefix, fieldID.Replace("[", "").Replace("]", "").Replace(',', '_'));
		}

		#endregion

		/// <summary>
		/// Creates a new FieldLabel control
		/// </summary>
		/// <param name="fieldID"></param>
		/// <returns></returns>
		FieldLabel CreateLabel(string fieldID) 
		{
			FieldLabel lblCtrl = new FieldLabel();
			lblCtrl.FieldId = fieldID;
			lblCtrl.Name = this.CreateControlName("lbl", fieldID);
			// 90 wide and 21 high, which matches the main control's height.
			lblCtrl.Size = new System.Drawing.Size(90, 21);
			lblCtrl.TextAlign = ContentAlignment.MiddleLeft;
			lblCtrl.BackColor = System.Drawing.Color.Transparent;
			return lblCtrl;
		}
        public FieldLabel CreateLabel()
        {
            FieldLabel label = CreateLabel(this.FieldID);

            return label;
        }
        #endregion

        #region Private Member Variables

        private Control _mainCtrl;
        private MesaUtilities.FieldType _fieldType;
        private int _objectType;
        private bool _required;
        private string _label = string.Empty;
        private List<Control> _controls = new List<Control>();
        /// <summary>
        /// -1 until it is set and is used as is in the field ID.
        /// </summary>
        private int _parentItem = -1;
        private int _itemType = 0;
        private bool _bOnSurface = false;

        static bool _bShowFieldType = false;

        #endregion
    }
}
