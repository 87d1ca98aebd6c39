/*
 * Turns a chart response into an untyped chart model object.
 */
using Models;
namespace Domain
{
    public interface IChartProcessor {
        #region Public
        object PrepareChartModel(CBChartResponse chartInformation);
        #endregion
    }
}
