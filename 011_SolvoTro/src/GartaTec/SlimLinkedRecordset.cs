/*
 * Wraps one linked recordset as a read-only IList whose items are the DataRow objects of the first
 * table in a DataSet. The constructor fetches that DataSet once from the API UI object and fills
 * _dataSet and _recordsetID through ref arguments. Count, the indexer, Contains and IndexOf all
 * read the fetched table. CloseRecordset hands the stored id back so the API can clear the
 * results.
 */
using System;
using System.Collections;
using System.Data;
using Domain;

namespace GartaTec
{
	[Serializable()]
	public class SlimLinkedRecordset : IList
	{		
	
		//Declarations		
		private DataSet _dataSet;
		/// <summary>
		/// Id of the recordset on the API side, filled by the constructor and used by
		/// CloseRecordset.
		/// </summary>
		private Guid _recordsetID;
        private Mesa.MesaApiUi _mesaApiUi;

		//=============================================
		//Constructor for standard Linked Recordset
		//=============================================

        public SlimLinkedRecordset(Mesa.MesaApiUi mesaApiUI, string parentChain, Guid relatedTo)
		{
            _mesaApiUi = mesaApiUI;

            // When no API object is passed nothing is fetched, so _dataSet stays null and Count
            // reports 0.
            if (_mesaApiUi != null)
            {
                // Include inactive objects when they are set to be shown
                int nMask = 0;
                if (_mesaApiUi.ShowInactiveObjects)
                {
                    nMask = 2;
                }
                // relatedTo and parentChain select the linked records. nMask is 0 unless inactive
                // objects are shown, in which case it is 2.
                _mesaApiUi.TabularGetSlimLinkedRecordset(relatedTo, parentChain, nMask, ref _dataSet, ref _recordsetID);                                
            }
		}

	#region IList Members

        public void CloseRecordset()
        {
            _mesaApiUi.FindClearResults(_recordsetID);
        }
		public int Add(object value)
		{
			return -1;
		}

		public void Clear()
		{
		}

		public bool Contains(object value)
		{
			bool contains = false;
			// Compares with == on object, which is reference equality, so a match needs the very
			// DataRow instance held by the table, as the indexer returns it.
			for (int i=0; i<this.Count; i++)
			{
				if (this[i] == value)
				{
					contains = true;
					break;
				}
			}

			return contains;
		}

		public int IndexOf(object value)
		{
			int retVal = -1;

			// Uses the same reference test as Contains and returns the first matching row index,
			// or -1 when none matches.
			for (int i=0; i<this.Count; i++)
			{
				if (this[i] == value)
				{
					retVal = i;
					break;
				}
			}

			return retVal;
		}

		public void Insert(int index, object value)
		{
		}

		public bool IsFixedSize
		{
			get
			{
				return true;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				// Reported together with IsFixedSize. Add, Insert, Remove, RemoveAt, Clear and the
				// indexer setter all leave the rows unchanged.
				return true;
			}
		}

		public void Remove(object value)
		{
		}

		public void RemoveAt(int index)
		{
		}

		public object this[int rowNbr]
		{
			get
			{
				// Needs a fetched DataSet, and rowNbr must lie between 0 and Count - 1.
				return _dataSet.Tables[0].Rows[rowNbr];
			}
			set
			{
			}
		}

	#endregion

        public void CopyTo(Array array, int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Count
		{
			get
			{
				if (_dataSet == null)
				{
					return 0;
				}
				else
				{
					return _dataSet.Tables[0].Rows.Count;
				}
			}
		}

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        public IEnumerator GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }
	}

}
