/*
 * Specializes TableModel for entity phone records so the phone field travels as a PhoneNumber
 * object. Reads build that object from the whole data row, and saves split it back into the
 * formatted number, clean number, extension and mask id fields; all other fields fall through to
 * TableModel.
 */
using System;
using System.Collections;
using System.Data;
using MesaApi;
using MesaUtilities;
using Mesa;
using Domain;
using ItemTypes = MesaUtilities.SchemaItem.ItemTypes;

namespace PrivaNo
{
	public class PhoneTableModel : TableModel
	{
		#region [---- private variables -----]
		private string _fieldIDPhone;
		private string _fieldIDNumber;
		private string _fieldIDExtension;
		private string _fieldIDMaskID;
		private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
		#endregion

		#region [----- Constructor -----]
		public PhoneTableModel() : base((int)ObjectTypes.EntityPhone)
		{
			// Field ids are built once here so AddFieldToSave can match the phone field by string
			// comparison.
			_fieldIDPhone = MesaSchema.Instance.BuildFieldId((int)ObjectTypes.EntityPhone, (int)ItemTypes.EntityPhone_Phone);
			_fieldIDNumber = MesaSchema.Instance.BuildFieldId((int)ObjectTypes.EntityPhone, (int)ItemTypes.EntityPhone_Number);
			_fieldIDExtension = MesaSchema.Instance.BuildFieldId((int)ObjectTypes.EntityPhone, (int)ItemTypes.EntityPhone_Extension);
			_fieldIDMaskID = MesaSchema.Instance.BuildFieldId((int)ObjectTypes.EntityPhone, (int)ItemTypes.EntityPhone_MaskID);
		}
		#endregion

		#region [---- Public Methods ----]
		/// <summary>
		/// Returns the data type of the specified field
		/// </summary>
		/// <param name="objectType">Object type of the field</param>
		/// <param name="itemType">Item type of the field</param>
		/// <returns>The C# Type that corresponds to the field</returns>
		public override Type GetDataType(int objectType, int itemType)
		{
			if (objectType == (int)ObjectTypes.EntityPhone && itemType == (int)ItemTypes.EntityPhone_Phone)
			{
				// TableModel.ValueChanged converts both sides to this type when their types
				// differ, so phone values are compared as PhoneNumber.
				return typeof(Mesa.PhoneNumber);
			}
			return base.GetDataType(objectType, itemType);
		}

		public override object GetValue(int objectType, int parentItemType, int itemType, out DataRow dataRow)
		{
			object newValue = base.GetValue(objectType, parentItemType, itemType, out dataRow);
			if (objectType == (int)ObjectTypes.EntityPhone && itemType == (int)ItemTypes.EntityPhone_Phone && dataRow != null)
			{
				// The raw column value is replaced with a PhoneNumber built from the row only when
				// the base lookup found a row; otherwise the base value is kept.
				newValue = new PhoneNumber(dataRow, MesaSchema.Instance);
			}
			return newValue;
		}
		#endregion [---- End of Public Methods ----]
		#region [---- Protected Methods ----]
		public override void AddFieldToSave(ArrayList arrayFieldData, string fieldId, object newValue)
		{
			// If this is a phone number field, it needs to be parsed out and inserted into the fields
			if (_fieldIDPhone == fieldId)
			{
				// A value that is not a PhoneNumber, including null, adds no field for the phone
				// at all.
				PhoneNumber phone = newValue as PhoneNumber;
				if (phone != null)
				{
					FieldData fd;
					// All four parts are written together so the stored number, extension and mask
					// id match the formatted text.
					fd = new FieldData(_fieldIDPhone, phone.FormattedPhoneNumber);
					arrayFieldData.Add(fd);
					fd = new FieldData(_fieldIDNumber, phone.CleanPhoneNumber);
					arrayFieldData.Add(fd);
					fd = new FieldData(_fieldIDExtension, phone.Extension);
					arrayFieldData.Add(fd);
					fd = new FieldData(_fieldIDMaskID, phone.MaskId);
					arrayFieldData.Add(fd);
				}
			}
			else
			{
				base.AddFieldToSave(arrayFieldData, fieldId, newValue);
			}
		}
		#endregion
	}

}
