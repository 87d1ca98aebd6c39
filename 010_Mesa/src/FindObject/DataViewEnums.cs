namespace FindObject
{
	/// <summary>
	/// Operator ids of find conditions beyond those the data types list (see the OpIDs enums):
	/// the same numbers where the meaning is the same.
	/// </summary>
	public enum DataViewOperators
	{
		not_exists = DataTypeString.OpIDs.IsEmpty,
		exists = DataTypeString.OpIDs.IsNotEmpty,
		between_inc = DataTypeDate.OpIDs.DateRange,
		n_days = DataTypeDate.OpIDs.DateCustom,
		like = 13,
		not_like = 14
	}

	/// <summary>
	/// How a find condition's field is reached: a field of the object, a lookup field, a field
	/// of an extended (other) object, or a field of the node searched.
	/// </summary>
	public enum DataviewFieldType
	{
		field_Field = 0,
		field_LookupField = 1,
		field_ExtendedField = 2,
		field_Node = 3
	}
}
