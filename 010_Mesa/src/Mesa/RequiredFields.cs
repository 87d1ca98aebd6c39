/*
 * Holds required-field rules: an option, a list of field names and lists of expressions combined
 * by OR and by AND. Every list starts out empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace Mesa
{
	[Serializable()]
	public class RequiredFields
	{
		#region Private Exposed Mesa Settings

		private RequiredFieldOptions options = RequiredFieldOptions.AnyFields;

		#endregion

		#region Private Re-useable Fields

		private List<string> fieldList = new List<string>();

		private List<FieldExpression> orFields = new List<FieldExpression>();

		private List<FieldExpression> andFields = new List<FieldExpression>();

		#endregion

		#region Public Constructors

		public RequiredFields() { }

		public RequiredFields(RequiredFields copyObject)
		{
			this.CopyFrom(copyObject);
		}

		#endregion

		#region Public Properties

		#region Re-useable Fields

		public RequiredFieldOptions Options
		{
			get { return options; }
			set { options = value; }
		}


		public List<string> FieldList
		{
			get { return fieldList; }
			set { fieldList = value; }
		}

		public List<FieldExpression> OrFields
		{
			get { return orFields; }
			set { orFields = value; }
		}

		public List<FieldExpression> AndFields
		{
			get { return andFields; }
			set { andFields = value; }
		}

		/// <summary>
		/// Looks only at the OR and AND lists; Options and FieldList do not count.
		/// </summary>
		public bool HasRequiredFields
		{
			get { return (this.OrFields != null &&
						  this.OrFields.Count > 0) ||
						  (this.AndFields != null &&
						  this.AndFields.Count > 0); }
		}

		#endregion

		#endregion

		#region Public Methods

		/// <summary>
		/// Replaces the OR and AND lists with new lists that hold the same FieldExpression
		/// instances, so later adds to either object do not affect the other. A null source clears
		/// both lists instead. Options and FieldList are left as they are.
		/// </summary>
		public void CopyFrom(RequiredFields copyObject)
		{
			if (copyObject != null)
			{
				this.orFields = copyObject.orFields != null ? new List<FieldExpression>(copyObject.orFields) : new List<FieldExpression>();
				this.andFields = copyObject.andFields != null ? new List<FieldExpression>(copyObject.andFields) : new List<FieldExpression>();
			}
			else
			{
				this.Clear();
			}
		}


		/// <summary>
		/// Empties the current lists in place, so code that holds references to them sees the
		/// change.
		/// </summary>
		public void Clear()
		{
			this.orFields.Clear();
			this.andFields.Clear();
		}

		#endregion
	}
}
