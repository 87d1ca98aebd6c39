/*
 * Carries one service call, made of a session Guid, a request type and a method id, plus a
 * positional parameter store inherited from CBRequestBase that the constructor sizes.
 */
using System;
using Torlaro.RequestResponseParameters;

namespace Torlaro  
{
  /// <summary>
  /// Encapsulates the request sent to the MESA service
  /// </summary>
  [Serializable]
	public class CBRequest : CBRequestBase
	{
    private Guid _sessionId = Guid.Empty;
    private RequestType _requestType;
    private RequestMethodId _requestMethodId;

    public Guid SessionId
    {
      get { return _sessionId; }
      set { _sessionId = value; }

    }

    public RequestType RequestType
    {
      get { return _requestType; }
      set { _requestType = value; }

    }

    public RequestMethodId RequestMethodId
    {
      get { return _requestMethodId; }
      set { _requestMethodId = value; }

    }

    public CBRequest(RequestType requestType, RequestMethodId requestMethodId,
      int totalParms)
		{
      _requestType = requestType;
      _requestMethodId = requestMethodId;

      // With totalParms at zero or below no store is created, so Count reads 0 and SetRequestParam
      // throws ArgumentNullException.
      if (totalParms > 0)
      {
        InitRequestParams(totalParms);

      }

    }

    override public string ToString()
    {
      // Gives the member name, e.g. Login_Login for 1001; an undefined value prints as its digits.
      return _requestMethodId.ToString();

    }

  }
}
