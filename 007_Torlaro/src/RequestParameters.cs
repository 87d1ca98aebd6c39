/*
 * Holds request values in a fixed-length object array addressed by position. The constructor or
 * Init sizes the array, and Set and Get index it after bounds checks. Count reports the array's
 * length, and reads 0 while no array exists.
 */
using System;

namespace Torlaro  
{
  [Serializable]
	public class RequestParameters
	{
    public Object[] parms = null;

    public RequestParameters()
		{
    }

    public RequestParameters(int totalParms)
    {
      // A non-positive size leaves parms null, so Set and Get throw ArgumentNullException.
      if (totalParms > 0)
      {
        parms = new Object[totalParms];

      }

    }

    public int Count
    {
      get
      {
        if (parms != null)
        {
          return parms.Length;

        }
        else
        {
          return 0;

        }

      }

    }

    public void Set(int position, object data)
    {
      if (parms == null)
      {
        throw new ArgumentNullException("parms", 
          "A Request or Response object was not initialized with the correct number of request parameters.");
      }

      // A position equal to Length is rejected: with 3 slots, only 0 through 2 are valid.
      if ((position < 0) || (position >= parms.Length))
      {
        throw new ArgumentOutOfRangeException("parms", 
          "A Request or Response object was not initialized with the correct number of request parameters.");

      }

      parms[position] = data;

    }

    public object Get(int position)
    {
      object retVal = null;

      if (parms == null)
      {
        throw new ArgumentNullException("parms", 
          "A Request or Response object was not initialized with the correct number of request parameters.");
      }

      if ((position < 0) || (position >= parms.Length))
      {
        throw new ArgumentOutOfRangeException("parms", 
          "A Request or Response object was not initialized with the correct number of request parameters.");

      }

      retVal = parms[position];

      return retVal;

    }

    public void Init(int totalParms)
    {
      parms = null;

      // Unlike the constructor, Init clears earlier values first and also rejects 100 or more,
      // leaving parms null in that case.
      if (totalParms > 0 && totalParms < 100)
      {
        parms = new Object[totalParms];

      }

    }
  }

}
