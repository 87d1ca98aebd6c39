using MesaUtilities;

namespace Mesa
{
	/// <summary>
	/// Object types an import maps fields onto; Base is no particular object.
	/// </summary>
	public enum SchemaObjectType
	{
		Base = 0,
		User = 1,
		Company = CompanyFields.ObjectType,
		Contact = ContactFields.ObjectType
	}

	/// <summary>
	/// What an import field map fills: a plain field (Field), the name, company or city item, or
	/// one of the special maps (a link, a row filter, the user's first or last name), which are
	/// never required fields.
	/// </summary>
	public enum MesaFieldType
	{
		UserLast = -5,
		UserFirst = -4,
		RowFilter = -3,
		Link = -2,
		Field = -1,
		Name = ObjectField.Name,
		Company = ContactFields.CompanyLookup,
		City = AddressFields.City
	}

	/// <summary>
	/// Item types of the find (data view) conditions. _itemtype is the object's own item (its
	/// name); _itemtype_exists to _itemtype_like are its aliases. The typed ones are item types
	/// whose value type is known without asking the schema.
	/// </summary>
	public enum EItemType
	{
		_itemtype = ObjectField.Name,
		_itemtype_exists = -102,
		_itemtype_like = -101,
		_integer = -205,
		_bit_on_off = -204,
		_admissionnumber = -203,
		_date_marking = -202,
		_datewithtime = -201
	}

	/// <summary>
	/// Control types of items that look up other objects: an object lookup, and the popups that
	/// pick from extended schema, schedule and activity codes.
	/// </summary>
	public enum EItemCtrlType
	{
		_object = ItemCtrlType.Lookup,
		_edit_popup = 7,
		_text_wrap_popup = 8,
		_code_to_text = 9
	}

	/// <summary>
	/// Object types the find conditions name.
	/// </summary>
	public enum EObjectType
	{
		_activity = ActivityFields.ObjectType,
		_name = ContactFields.ObjectType,
		_extendedschema = 5,
		_schedule = 8
	}
}
