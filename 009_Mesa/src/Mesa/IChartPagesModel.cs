/*
 * Contract for chart pages: checking the current user and their rights, then adding, listing,
 * saving and deleting pages of a ChartPageType together with their chart contents and splitter
 * positions.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Mesa
{
    public interface IChartPagesModel
    {
        #region public methods
        Guid GetCurrentUserId();
        bool IsLoggedInUser(Guid userid);
        bool HasSecurityRights(UserPermissions permission);
        /// <summary>
        /// Pages are created from a type alone and identified by an int, and later calls use that
        /// int as the pageid.
        /// </summary>
        int AddChartPage(ChartPageType pageType);

        List<ChartPage> GetChartPages(ChartPageType pageType);
        void SaveChartPage(ChartPageChange changes, ChartPage page, List<Guid> chartIds);
        void DeleteChartPage(ChartPage page);
        /// <summary>
        /// Contents come back as a queue of chart Guids and splitters as a queue of ints, so
        /// callers read them in stored order.
        /// </summary>
        Queue<Guid> GetChartPageContents(int pageid);
        void SaveChartPageSettings(List<ChartPage> pages);
        void SaveChartPageSplitters(int pageid, List<int> splitterPositions);
        Queue<int> GetPageSplitters(int pageid);
        #endregion
    }
}
