/*
 * Defines the String data type as one shared instance, created eagerly, that offers all eight
 * OpIDs operators in enum order, from Equals (0) to Is not empty (7). GetOperator finds an
 * operator by numeric ID and GetOperatorByName by its exact ToString() text; each returns the
 * first match or null.
 */
using System;
using System.Collections.Generic;

namespace FindObject
{
	public class DataTypeString : DataType
	{
		/// <summary>
		/// The same numbers appear in other data types (0, 6 and 7 are also DataTypeDate IDs), so
		/// an ID must be looked up through the matching type's GetOperator.
		/// </summary>
		public enum OpIDs : int
		{
			Equals = 0,
			DoesNotEqual = 1,
			GreatherThan = 2,
			LessThan = 3,
			GreatherThanOrEqual = 4,
			LessThanOrEqual = 5,
			IsEmpty = 6,
			IsNotEmpty = 7
		}

		private static DataTypeString _singleton = new DataTypeString();

		public static DataTypeString Singleton
		{
			get
			{
				return _singleton;
			}
		}

		private List<Operator> _operators;
		public List<Operator> Operators
		{
			get
			{
				return _operators; 
			}
		}

		public override string ToString()
		{
			return "String";
		}

		private DataTypeString()
		{
			_operators = new List<Operator>();
			_operators.Add(new Operator((int)OpIDs.Equals, "Equals", this));
			_operators.Add(new Operator((int)OpIDs.DoesNotEqual, "Does not equal", this));
			_operators.Add(new Operator((int)OpIDs.GreatherThan, "Greater than", this));
			_operators.Add(new Operator((int)OpIDs.LessThan, "Less than", this));
			_operators.Add(new Operator((int)OpIDs.GreatherThanOrEqual, "Greater than or equal", this));
			_operators.Add(new Operator((int)OpIDs.LessThanOrEqual, "Less than or equal", this));
			_operators.Add(new Operator((int)OpIDs.IsEmpty, "Is empty", this));
			_operators.Add(new Operator((int)OpIDs.IsNotEmpty, "Is not empty", this));
		}

		public static Operator GetOperatorByName(string name)
		{
			foreach (Operator op in Singleton.Operators)
			{
				if (op.ToString() == name)
				{
					return op;
				}
			}
			return null;
		}

		public static Operator GetOperator(int id)
		{
			foreach (Operator op in Singleton.Operators)
			{
				if (op.Op == id)
				{
					return op;
				}
			}

			return null;
		}
	}
}
