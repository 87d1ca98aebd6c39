namespace ElneVik
{
    /// <summary>
    /// The window that edits a copy map; CopyMapPresenter holds it and asks nothing of it yet.
    /// </summary>
    public interface ICopyMapView
    {
    }
}
