/*
 * Defines the Boolean data type as one shared instance, created eagerly, that holds two operators:
 * Equals (ID 10) and Does not equal (ID 11). GetOperator matches Operator.Op against an ID.
 * GetOperatorByName compares the operator's ToString() text exactly, so case matters. Both scan
 * the list in order and return null when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace FindObject
{
	public class DataTypeBoolean : DataType
	{
		public enum OpIDs : int
		{
			BoolEqual = 10,
			BoolNotEqual = 11
		}

		private static DataTypeBoolean _singleton = new DataTypeBoolean();

		public static DataTypeBoolean Singleton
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
			return "Boolean";
		}

		private DataTypeBoolean()
		{
			_operators = new List<Operator>();
			_operators.Add(new Operator((int)OpIDs.BoolEqual, "Equals", this));
			_operators.Add(new Operator((int)OpIDs.BoolNotEqual, "Does not equal", this));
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
