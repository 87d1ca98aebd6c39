/*
 * Holds the positional parameter store shared by requests and responses and gives typed access to
 * it. InitRequestParams creates the RequestParameters store, and SetRequestParam writes into it by
 * position. Each typed getter reads the raw object through GetRequestParam(int) and hands it to a
 * MesaUtilsBase parser. ValidateRequest lets a receiver check that enough slots exist before it
 * reads them.
 */
using System;
using Torlaro;
using MesaUtilities;

namespace Torlaro  
{
  /// <summary>
  /// Defines the interface that all classes that provide a request and response entry must suppport.
  /// </summary>
  [Serializable]
	public class CBRequestBase
	{
    /// <summary>
    /// Error msg used when the number of request paramters is less than expected
    /// </summary>
    private const string ErrMsgInvalidNumberOfRequestParms =
      "Invalid number of request parameters.";

    /// <summary>
    /// Stays null until InitRequestParams runs; until then Count reports 0 and every get or set
    /// throws.
    /// </summary>
    protected RequestParameters requestParms = null;

    /// <summary>
    /// Validates the request
    /// </summary>
    public static void ValidateRequest(CBRequestBase request, int requestCount)
    {
      // Validate the Request
      if (request == null)
      {
        throw new ArgumentNullException("request", "Invalid request recieved");
      }

      // Validate the Request
      if (request.Count < requestCount)
      {
        // Counts slots, not filled values: a store of 2 checked against 3 throws here, but 4 null
        // slots checked against 4 pass.
        throw new ArgumentException(ErrMsgInvalidNumberOfRequestParms, "request");

      }
    }

    /// <summary>
    /// Initializes the request parameter
    /// </summary>
    public void InitRequestParams(int totalParms)
    {
      // Replaces any existing store and drops its earlier values; a size of zero or less gives a
      // store whose Count is 0.
      requestParms = new RequestParameters(totalParms);

    }

    public void SetRequestParam(IConvertible position, Object data)
    {
      if (requestParms == null)
      {
        throw new ArgumentNullException("requestParms", 
          "A Request or Response object was not initialized with the correct number of request parameters.");
      }

      // (int)position is an unboxing, so position must be a boxed int or an int-based enum such as
      // a RequestParams_ member; another IConvertible, such as a string, throws
      // InvalidCastException.
      requestParms.Set((int)position, data);

    }

    public bool GetRequestParamBool(IConvertible position, bool defaultValue)
    {
      // defaultValue only goes to the parser; a missing store or an out-of-range position still
      // throws from GetRequestParam instead of falling back.
      return MesaUtilsBase.ParseBoolean(GetRequestParam((int)position), defaultValue);

    }

    public int GetRequestParamInt(IConvertible position, int defaultValue)
    {
      return MesaUtilsBase.ParseInteger(GetRequestParam((int)position), defaultValue);

    }

    public Guid GetRequestParamGuid(IConvertible position)
    {
      return MesaUtilsBase.ParseGuid(GetRequestParam((int)position));
    }

    public string GetRequestParamString(IConvertible position)
    {
      return MesaUtilsBase.ParseString(GetRequestParam((int)position));

    }

    public DateTime GetRequestParamDate(IConvertible position)
    {
      return MesaUtilsBase.ParseDate(GetRequestParam((int)position));

    }

    public T GetRequestParamEnum<T>(IConvertible position, T defaultVal) where T:struct,IConvertible
    {
      return MesaUtilsBase.ParseEnumerator<T>(GetRequestParam((int)position),defaultVal);
    }

    public T GetRequestParam<T>(IConvertible position) where T:class
    {
      // The as cast gives null both for an empty slot and for a value of another type, so null
      // alone does not show which case occurred.
      return GetRequestParam((int)position) as T;

    }

    public Object GetRequestParam(int position)
    {
      Object retVal = null;

      if (requestParms == null)
      {
        throw new ArgumentNullException("requestParms", 
          "A Request or Response object was not initialized with the correct number of request parameters.");
      }

      // Checked here before RequestParameters.Get checks again, so the out-of-range exception
      // names position rather than parms.
      if ((position < 0) || (requestParms.Count <= position))
      {
        throw new ArgumentOutOfRangeException("position", 
          "The requested parameter is outside the range");
      }

      retVal = requestParms.Get(position);

      return retVal;

    }

    /// <summary>
    /// Zero means either no store exists or the store was built with a non-positive size.
    /// </summary>
    public int Count
    {
      get
      {
        if (requestParms != null)
        {
          return (requestParms).Count;

        }
        else
        {
          return 0;

        }

      }

    }

  }

}
