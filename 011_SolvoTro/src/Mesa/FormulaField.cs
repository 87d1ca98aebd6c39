/*
 * Represents one field reference placed in a formula's text. The reference shows as "<<name>>",
 * and StartAt and EndAt give its character span in the text. FieldId is a text form of the chain
 * of object-type:item-type pairs held in the FormulaArgumentModel, built on read and parsed back
 * on write. Aggregate and StoredQueryId are stored in the same model. Sorting orders fields by
 * StartAt.
 */
using System;

using MesaUtilities;

namespace Mesa
{
	public class FormulaField : IComparable
	{
		FormulaArgumentModel _model = new FormulaArgumentModel();

		public FormulaField()
		{
			Aggregate = -1;
			StoredQueryId = -1;
			// Setting an empty id leaves an empty chain: Split gives one empty segment, which
			// lacks two parts and is skipped.
			FieldId = string.Empty;
			EndAt = -1;
			StartAt = -1;
		}

		public int EndAt
		{
			get;
			set;
		}

		public int StartAt
		{
			get;
			set;
		}

		public string FieldName
		{
			get;
			set;
		}

		public string FieldId
		{
			get
			{
				return GetFieldId();
			}
			set
			{
				SetFieldId(value);
			}
		}

		public int Aggregate
		{
			get
			{
				return _model.Aggregate;
			}
			set
			{
				_model.Aggregate = value;
			}
		}

		public int StoredQueryId
		{
			get
			{
				return _model.StoredQueryId;
			}
			set
			{
				_model.StoredQueryId = value;
			}
		}

		public override string ToString()
		{
			string text = string.Format("<<{0}>>", FieldName);
			return text;
		}

		/// <summary>
		/// Joins the chain as comma-separated pairs, so a chain of (3,7) then (4,12) reads back as
		/// "3:7,4:12"; a null chain gives an empty string.
		/// </summary>
		string GetFieldId()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			if (_model.FieldChain != null)
			{
				foreach (var item in _model.FieldChain)
				{
					if (builder.Length > 0)
					{
						builder.Append(",");
					}
					builder.AppendFormat("{0}:{1}", item.ObjectType, item.ItemType);
				}
			}
			string result = builder.ToString();
			return result;
		}

		/// <summary>
		/// Always replaces the whole chain. A segment is kept only if it splits into exactly two
		/// parts, so "3:7,bad,4:12" keeps two links. Each number is parsed with -1 as the fallback.
		/// </summary>
		void SetFieldId(string value)
		{
			_model.FieldChain = new System.Collections.Generic.List<FormulaFieldChainModel>();
			string[] segments = value.Split(new char[] { ',' });
			foreach (string segment in segments)
			{
				string[] values = segment.Split(new char[] { ':' });
				if (values.Length == 2)
				{
					int objectType = MesaUtilsBase.ParseInteger(values[0], -1);
					int itemType = MesaUtilsBase.ParseInteger(values[1], -1);
					_model.FieldChain.Add(new FormulaFieldChainModel()
					{
						ObjectType = objectType,
						ItemType = itemType
					});
				}
			}
		}

		#region IComparable Members

		/// <summary>
		/// A null argument or one that is not a FormulaField compares as equal (0), so it is not
		/// ordered.
		/// </summary>
		public int CompareTo(object obj)
		{
			FormulaField field = obj as FormulaField;
			if (field != null)
			{
				return StartAt.CompareTo(field.StartAt);
			}
			return 0;
		}

		#endregion
	}
}
