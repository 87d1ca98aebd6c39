using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Torlaro;
using MesaUtilities;

namespace Domain
{
    [DataContract(Namespace = "www.Torlaro.com")]
    public class CBAPIRequestResponseBase
    {
        /// <summary>
        /// The parameters stay null until first set, and every getter here treats null as empty.
        /// </summary>
        private List<object> _parms;

        [DataMember()]
        public RequestParameters RequestParameters
        {
            // Each read builds a fresh RequestParameters copy, so changing the returned object
            // does not change this instance.
            get
            {
                if (this._parms != null)
                {
                    RequestParameters parms = new RequestParameters(_parms.Count);
                    for (int i = 0; i < _parms.Count; i++)
                        parms.Set(i, _parms[i]);
                    return parms;
                }
                else
                {
                    return new RequestParameters();
                }
            }
            set
            {
                // A null value or an empty parameter array leaves an empty list, never null.
                if ((value != null) && (value.parms != null) && (value.parms.Length > 0))
                {
                    this._parms = new List<object>(value.parms);
                }
                else
                {
                    this._parms = new List<object>();
                }
            }
        }

        public int Count
        {
            get
            {
                if (this._parms != null)
                    return _parms.Count;
                else
                    return 0;
            }
        }

        public void Add(object parameter)
        {
            if (_parms == null)
                this._parms = new List<object>();

            // Values are normalised before they are stored. Enums are stored as int, lists as arrays and dates as
            // ISO strings, so they cross the wire in a plain form.
            if (parameter is Enum)
            {
                _parms.Add((int)parameter);
            }
            else if (parameter is DateTime)
            {
                _parms.Add(DateMethods.ToIsoString((DateTime)parameter));
            }
            else if (parameter is DateTime?)
            {
                DateTime? dt0 = (DateTime?)parameter;
                if (dt0.HasValue)
                {
                    _parms.Add(DateMethods.ToIsoString(dt0));
                }
                else
                {
                    _parms.Add(null);
                }
            }
            else if (parameter is System.Collections.IList && !(parameter is Array) && parameter.GetType().GetInterface("IList`1") != null)
            {
                // A list, or a collection class built on one (CBKeyValuePairCollection), travels as an array of its
                // items, the form the JSON known types hold.
                System.Collections.IList list = (System.Collections.IList)parameter;
                Array array = Array.CreateInstance(parameter.GetType().GetInterface("IList`1").GetGenericArguments()[0], list.Count);
                list.CopyTo(array, 0);
                _parms.Add(array);
            }
            else
            {
                _parms.Add(parameter);
            }
        }
        /// <summary>
        /// Return the indexed item from the params
        /// </summary>
        /// <param name="index">the index to return</param>
        /// <returns>object</returns>
        public object this[int index]
        {
            get
            {
                return Get(index);
            }
        }

        /// <summary>
        /// Get an element per it's index
        /// </summary>
        /// <param name="index">Index of element</param>
        /// <returns></returns>
        public Object Get(int index)
        {
            // An index past the end returns null rather than throwing. A negative index still
            // throws.
            if (this._parms != null && index < this._parms.Count)
            {
                return this._parms[index];
               
            }
            return null;
        }

        /// <summary>
        /// Get an array of a specific type 
        /// </summary>
        /// <param name="index">index of parm element</param>
        /// <returns></returns>
        public T[] GetArray<T>(int index)
        {
            // Returns null when the element is not an object array or is empty. Each cast to T
            // throws if an item has a different type.
            object[] items = this.Get(index) as object[];
            if (items != null && items.Length > 0)
            {
                T[] returnItems = new T[items.Length];
                int i = 0;
                foreach (object item in items)
                {
                    returnItems[i] = (T)item;
                    i++;
                }
                return returnItems;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Get every parameter as an array of a specific type
        /// </summary>
        /// <returns>null when there are no parameters</returns>
        public T[] GetArray<T>()
        {
            if (this._parms != null && this._parms.Count > 0)
            {
                return this._parms.Cast<T>().ToArray();
            }
            return null;
        }
    }

    [DataContract(Namespace = "www.Torlaro.com")]
	public class CBAPIRequest : CBAPIRequestResponseBase
    {
        [DataMember()]
        public Guid SessionId { get; set; }

		[DataMember()]
        public String RequestType { get; set; }

		[DataMember()]
        public String RequestMethod { get; set; }

		/// <summary>
		/// The request type is sent as the enum name, for example "Get".
		/// </summary>
		public CBAPIRequest(Guid sessionId, RequestMethod requestMethod)
		{
			this.SessionId = sessionId;
			this.RequestMethod = requestMethod.MethodName;
			this.RequestType = requestMethod.RequestType.ToString();
		}
	}

	[DataContract(Namespace = "www.Torlaro.com")]
    public class CBAPIResponse : CBAPIRequestResponseBase
	{
		[DataMember()]
		public String ErrorText { get; set; }

		[DataMember()]
		public int ErrorCode { get; set; }
	}
}
