using Torlaro.RequestResponseParameters;

namespace Torlaro  
{
  /// <summary>
  /// This interface must be supported by all (WS and DS) transport channels.
  /// </summary>
  public interface ICBRequestResponseSvc
  {
    /// <summary>
    /// The response is passed by ref, so a channel may replace it entirely, for example with
    /// CBResponse.Disconnected.
    /// </summary>
    bool Request(CBRequest torlaroRequest, ref CBResponse torlaroResponse);
    /// <summary>
    /// Changes whether the service accepts requests and returns text describing the result.
    /// </summary>
    string SetServerState(ServiceState serviceState);
  }

}
