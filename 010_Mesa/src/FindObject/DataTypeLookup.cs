/*
 * Holds the operator set for lookup fields: Equals, Does not equal, Is empty and Is not empty. The
 * enum also numbers comparison IDs 2 to 5, but GetOperator returns null for those because no
 * operator is created for them. The shared instance is built on the first read of Singleton.
 */
using System;
using System.Collections.Generic;

namespace FindObject
{
	public class DataTypeLookup : DataType
	{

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
		
        static private DataTypeLookup _singleton = null;
        static private object _syncRoot = new object();
		public DataTypeLookup()
		{
			_operators = new List<Operator>();
			_operators.Add(new Operator((int)OpIDs.Equals, "Equals", this));
			_operators.Add(new Operator((int)OpIDs.DoesNotEqual, "Does not equal", this));
			_operators.Add(new Operator((int)OpIDs.IsEmpty, "Is empty", this));
			_operators.Add(new Operator((int)OpIDs.IsNotEmpty, "Is not empty", this));
		}

		public static DataTypeLookup Singleton
		{
            get
            {
                // Testing before taking the lock means no lock is taken on any read after the
                // instance exists.
                if (_singleton == null)
                {
                    lock(_syncRoot)
                    {
                        if (_singleton == null) //wasn't instantiate by another thread while waiting for the lock
						_singleton = new DataTypeLookup();
                    }
                }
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
