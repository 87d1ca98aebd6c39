/*
 * Declares view operations that reopen or close a case.
 */
namespace ElneVik
{
    public interface ICaseFormView
    {
        void ReopenCase();
        void CloseCase();
    }
}
