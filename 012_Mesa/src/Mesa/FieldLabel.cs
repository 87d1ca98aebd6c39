/*
 * A label whose text comes from field metadata. Assigning FieldId parses the id through the
 * request manager into object, item and parent item types and stores them. Except for the two tab
 * types, it then replaces the label text with the label the manager returns for that object and
 * item type. ObjectType and ParentItemType can only be read back, while ItemType can also be set
 * directly until the next FieldId assignment overwrites it.
 */
using System.ComponentModel;
using System.Text;

using MesaApi;
using Domain;
using ElneVik;

namespace Mesa
{
	public class FieldLabel : CBLabel
	{
		private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
		protected int _objectType = 0;

        #region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ObjectType
		{
			get { return _objectType; }
		}

		protected int _itemType = 0;
		[DefaultValue(0)]
		public int ItemType
		{
			get { return _itemType; }
			set 
			{
				_itemType = value;
			}
		}

		protected int _parentItemType = 0;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ParentItemType
		{
			get { return _parentItemType; }
		}

		/// <summary>
		/// FieldId to pull Field Properties from.
		/// </summary>
		protected string  _fieldId;
		[ 
		Browsable( true ),
		Category( "Information" ),
		DisplayName ("Field ID"),
		Description("Field identifier"),
		DefaultValue(null)
		]
		public virtual string  FieldId
		{
			get
			{
				return _fieldId; 
			}
			set
			{
				_fieldId = value;
				Initialize();
			}
		}
		#endregion

		public FieldLabel()
		{
			InitializeComponent();
		}

		public override string ToString()
		{
			StringBuilder str = new StringBuilder();
			str.Append(base.ToString());
			str.AppendFormat(" - {0} - {1}", this.Text, this.FieldId);
			return str.ToString();
		}

		/// <summary>
		/// A null or empty id changes nothing, so earlier types and text stay. An empty label from
		/// the manager also keeps the current text, while a non-empty one goes through
		/// CBLabel.Text, which repaints.
		/// </summary>
		private void Initialize()
		{
			int type = 0;
			int itemType = 0;
			int parentItemType = 0;

			if (!string.IsNullOrEmpty(_fieldId))
			{
				_requestManager.ParseFieldId(_fieldId, out type, out itemType, out parentItemType);

				_objectType = type;
				_itemType = itemType;
				_parentItemType = parentItemType;

				if (type == (int)MetaDataItemType.SToolTab || type == (int)MetaDataItemType.Tab)
					return;

				string l = _requestManager.ItemLabelGet(_objectType, _itemType);
				if (!string.IsNullOrEmpty(l)) this.Text = l;
			}
		}

        #region Component Designer generated code
        private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Size = new System.Drawing.Size(90, 21);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
