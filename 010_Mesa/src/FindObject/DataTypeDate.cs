/*
 * Models the DateTime data type as one shared instance with two operator lists, both filled once
 * in the private constructor. Operators holds Date Range, Is empty and Is not empty.
 * UnListedOperators holds Equals, Wildcard and Custom.
 */
using System;
using System.Collections.Generic;

namespace FindObject
{
	public class DataTypeDate : DataType
	{
		public enum OpIDs : int
		{
			DateEquals = 0,
			DateIsEmpty = 6,
			DateIsNotEmpty = 7,
			DateRange = 8,
			DateWildcard = 9,
			DateCustom = 12
		}

		private static DataTypeDate _singleton = new DataTypeDate();

		public static DataTypeDate Singleton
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

		private List<Operator> _unListedOperators;

		public List<Operator> UnListedOperators
		{
			get
			{
				return _unListedOperators;
			}
		}
		
		public override string ToString()
		{
			return "DateTime";
		}

		private DataTypeDate()
		{
			_operators = new List<Operator>();
			_unListedOperators = new List<Operator>();

			_operators.Add(new Operator((int)OpIDs.DateRange, "Date Range", this));
			_operators.Add(new Operator((int)OpIDs.DateIsEmpty, "Is empty", this));
			_operators.Add(new Operator((int)OpIDs.DateIsNotEmpty, "Is not empty", this));

			_unListedOperators.Add(new Operator((int)OpIDs.DateEquals, "Equals", this));
			_unListedOperators.Add(new Operator((int)OpIDs.DateWildcard, "Wildcard", this));
			_unListedOperators.Add(new Operator((int)OpIDs.DateCustom, "Custom", this));
		}

		/// <summary>
		/// Searches Operators first and then UnListedOperators, so an ID such as 12 (Custom) still
		/// resolves even though it is not in Operators. An unknown ID returns null.
		/// </summary>
		public static Operator GetOperator(int id)
		{
			foreach (Operator op in Singleton.Operators)
			{
				if (op.Op == id)
				{					
					return op;
				}
			}

			foreach (Operator op in Singleton.UnListedOperators)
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
