/*
 * Exception for import failures that can carry the import object and field map involved, and adds
 * their names to the message text.
 */
using System;
using System.Text;

namespace Mesa
{
	[Serializable()]
	public class ImportException : Exception
	{
		private ImportObjectNew _importObject = null;
		private FieldMap _fieldMap = null;

		public ImportObjectNew ImportObject
		{
			get { return _importObject; }
		}

		public FieldMap FieldMap
		{
			get { return _fieldMap; }
		}

		public ImportException(string message) : base(message) { }

		public ImportException(string message, ImportObjectNew importObject, FieldMap fieldMap) : this(message)
		{
			_importObject = importObject;
			_fieldMap = fieldMap;
		}

		public ImportException(string message, ImportObjectNew importObject) : this(message, importObject, null) { }
		public ImportException(string message, FieldMap fieldMap) : this(message, null, fieldMap) { }

		public override string Message
		{
			get
			{
				return this.GetFullMessage();
			}
		}

		/// <summary>
		/// Builds the base message, then on a new line the item name and the field names. With both
		/// set and base "Bad date", the result is "Bad date", a newline, then " Item: X,  Torlaro
		/// Field: Y, Source Field: Z". With neither set, the base message comes back alone.
		/// </summary>
		private string GetFullMessage()
		{
			StringBuilder retVal = new StringBuilder();

			if (_importObject != null)
			{
				retVal.AppendFormat(" Item: {0}", _importObject.DefaultName);
			}

			if (_fieldMap != null)
			{
				if (retVal.Length > 0) retVal.Append(", ");
				retVal.AppendFormat(" Torlaro Field: {0}, Source Field: {1}", _fieldMap.DisplayName, _fieldMap.SourceField.DisplayName);
			}

			if (retVal.Length > 0) retVal.Insert(0, Environment.NewLine);
			retVal.Insert(0, base.Message);

			return retVal.ToString();
		}
	}
}
