namespace MesaUtilities
{
    public class CBSettingsModel
    {
		/// <summary>
		/// these are the valid datatypes.
		/// </summary>
		public enum Datatypes
		{
			/// <summary>
			/// Numbering starts at 1, so a default of zero matches no datatype. Later members take
			/// the next numbers in order, so inserting one shifts every value after it.
			/// </summary>
			text = 1,
			yesno,
			number,
			objectType,//this is the list of item types.  ie Matter 1, email 12, etc
			itemType,//this is another cross matter, email, doc but for now I had to create specific function due to need to determine identifier
			objects,
			expenseObjects
		}


		public enum Source { MesaSysSettings, CbSettingsconfig, CbSettingsDefault};
	}
}
