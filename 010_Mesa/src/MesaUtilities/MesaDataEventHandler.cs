namespace MesaUtilities
{
  /// <summary>
  /// The class for the event handler.
  /// </summary>
  public delegate void MesaDataEventHandler(MesaWorkEventArgs mesaArgs);
}
