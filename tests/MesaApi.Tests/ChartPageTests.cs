using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Mesa;
using Xunit;

namespace MesaApi.Tests
{
    /// <summary>
    /// A chart page made, named and filled the way the chart pages model is used (IChartPagesModel
    /// over MesaApi), then read back as the main window lists the pages and opens one.
    /// </summary>
    public class ChartPageTests : StandInTest
    {

        [Fact]
        public void ChartPageIsSavedListedAndDeleted()
        {
            MesaApiUi api = new MesaApiUi();
            Assert.Equal(string.Empty, LoginTests.Login(api, "admin", "admin", _serverName));
            IChartPagesModel model = api;

            int pageId = model.AddChartPage(ChartPageType.Dashboard);
            Assert.NotEqual(0, pageId);
            ChartPage page = model.GetChartPages(ChartPageType.Dashboard).Single(p => p.ID == pageId);
            Guid[] charts = { Guid.NewGuid(), Guid.NewGuid() };
            page.Name = "Sales";
            page.NumberOfCharts = charts.Length;
            model.SaveChartPage(ChartPageChange.Name | ChartPageChange.Count | ChartPageChange.ChartList, page, charts.ToList());

            ChartPage saved = model.GetChartPages(ChartPageType.Dashboard).Single(p => p.ID == pageId);
            Assert.Equal("Sales", saved.Name);
            Assert.Equal(2, saved.NumberOfCharts);
            Assert.Equal(charts, model.GetChartPageContents(pageId).ToArray());
            Assert.DoesNotContain(model.GetChartPages(ChartPageType.Homepage), p => p.ID == pageId);

            model.DeleteChartPage(saved);
            Assert.DoesNotContain(model.GetChartPages(ChartPageType.Dashboard), p => p.ID == pageId);
        }
    }
}
