/*
 * Two callbacks: one while a report is loading, and one once loading is done.
 */
namespace GartaTec
{
    /// <summary>
    /// Implemented by an object that should be notified when the report control's
    /// loading status changes
    /// </summary>
	public interface IReportLoadingNotifiable
	{
		void OnLoadingReportInProgress();
		void OnLoadingReportDone();
	}
}
