namespace Torlaro
{
  /// <summary>
  /// Whether a transport service accepts requests (see ICBRequestResponseSvc.SetServerState).
  /// </summary>
  public enum ServiceState
  {
    Start,
    Stop
  }
}
