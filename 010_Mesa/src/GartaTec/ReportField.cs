/*
 * Describes one report column. It wraps a FindObject.Field whose object type, parent item, item
 * type and chain identify the data, and adds a display name, data type, visibility and an optional
 * value callback that makes the field virtual. ColumnName derives the DataTable column name used
 * to read the field's value, and CompareTo orders fields by name with bracketed names placed last.
 */
using System;
using System.Text;

namespace GartaTec
{
	[Serializable]
	public class ReportField : IComparable
	{
		private FindObject.Field	_field = null;
		private string				_name = null;
		private string				_activityColumnName = null;
		private Type				_datatype = null;
		private bool				_visible = true;

		/// <summary>
		/// This constructor leaves _field null; members that read _field directly need one of the
		/// other constructors, while IsCustom and ColumnName check for null.
		/// </summary>
		public ReportField(string name)
		{
			_name = name;
		}

		public ReportField(FindObject.Field field)
		{
			_field = field;
			_name = field.ToString();
			_datatype = typeof(string);
		}

		public string Key
		{
			get
			{
				return _field.Key;
			}
		}

		public string ToArgs()
		{
			return _field.ToArgs();
		}

		public string ToReportingArgs()
		{
			return _field.ToReportingArgs();
		}

		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Passing a callback makes the field virtual, so it is left out of the retriever's item
		/// list.
		/// </summary>
		public ReportField(string name, Type datatype, int objecttype, 
			int parentitem, int itemtype, GetFieldValueEventHandler callback)
		{
			_name = name;
			_datatype = datatype;

			_field = new FindObject.Field();
			_field.ObjectType = objecttype;
			_field.ParentItem = parentitem;
			_field.ItemType = itemtype;

			if (callback != null)
			{
				this.GetFieldValue += callback;
			}
		}

		public string ActivityColumnName
		{
			get
			{
				return _activityColumnName;
			}
			set
			{
				_activityColumnName = value;
			}
		}

		public int ObjectType
		{
			get
			{
				return _field.ObjectType;
			}
		}

		public int ParentItem
		{
			get
			{
				return _field.ParentItem;
			}
		}

		public int ItemType
		{
			get
			{
				return _field.ItemType;
			}
		}

		public string FieldID
		{
			get
			{
				return _field.FieldId;
			}
		}

		public string TreeChain
		{
			get
			{
				return _field.TreeChain;
			}
			set
			{
				_field.TreeChain = value;
			}
		}
		public string Chain
		{
			get
			{
				return _field.Chain;
			}
		}

		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				_visible = value;
			}
		}

		protected FindObject.Field FindObjectField
		{
			get
			{
				return _field;
			}
		}

		#region IComparable members

		/// <summary>
		/// Two bracketed names compare as strings, a bracketed name sorts after any other name, and
		/// all other pairs compare by Name; for example, "[Total]" comes after "Zip". Any object
		/// other than a ReportField throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is ReportField)
			{
				ReportField other = (ReportField)obj;

				string thisname = this.ToString();
				string otherName = other.ToString();
				if (thisname.Length > 0 && thisname[0] == '[' && 
					otherName.Length > 0 && otherName[0] == '[')
				{
					return thisname.CompareTo(otherName);
				}

				if (thisname.Length > 0 && thisname[0] == '[')
				{
					return 1;
				}

				if (otherName.Length > 0 && otherName[0] == '[')
				{
					return -1;
				}
				
				return this.Name.CompareTo(other.Name);
			}

			throw new ArgumentException("Object is not a Field");
		}

		#endregion

		public bool IsCustom()
		{
			if (_field != null && _field.ObjectType == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// For object type 5, parent 3, item 7, a callback and chain "2:9,[x]", the result is
		/// "f_5_3_7x_f_9_2". A parent of -1 drops that part, giving "f_5_7". Type 2 returns the
		/// activity column name, which may be null.
		/// </summary>
		public string ColumnName
		{
			get
			{
				System.Text.StringBuilder	col = new StringBuilder();

				if (_field == null)
				{
					return col.ToString();
				}

				if (_field.ObjectType == 2)
				{
					return _activityColumnName;
				}

				if (_field.ParentItem != -1)
				{
					col.AppendFormat("f_{0}_{1}_{2}", _field.ObjectType, _field.ParentItem, _field.ItemType);
				}
				else
				{
					col.AppendFormat("f_{0}_{1}", _field.ObjectType, _field.ItemType);
				}

				if (this.GetFieldValue != null)
				{
					col.Append("x");
				}

				if (_field.Chain.Length > 0)
				{
					string[]	flds = _field.Chain.Split(',');
					foreach (string fld in flds)
					{
						// Pieces after the first bracketed one are not included, and pieces
						// without exactly one colon are skipped.
						if (fld.StartsWith("["))	//	This is subd like property
						{
							break;
						}
						string[]	vals = fld.Split(':');
						if (vals.Length == 2)
						{
							col.AppendFormat("_f_{0}_{1}", vals[1], vals[0]);
						}
					}
				}
				return col.ToString();
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public System.Type Type
		{
			get
			{
				return _datatype;
			}
		}

		public object FireGetFieldValue() 
		{
			if (GetFieldValue != null)
			{
				return GetFieldValue(this);
			}

			return null;
		}

		public event GetFieldValueEventHandler GetFieldValue = null;

		public bool IsVirtual
		{
			get
			{
				return (GetFieldValue != null);
			}
		}

		/// <summary>
		/// Object type -1 marks a field that is looked up by name.
		/// </summary>
		public bool GetFieldByName
		{
			get
			{
				return _field.ObjectType == -1;
			}
		}

		public bool IsFromLinked()
		{
			// Item type 16, or an activity column name equal to "fromlinked" by StringsAreEqual,
			// counts as linked.
			if (this.ItemType == 16 || MesaUtilities.MesaUtilsBase.StringsAreEqual("fromlinked", this._activityColumnName))
			{
				return true;
			}
			return false;
		}

	}
}
