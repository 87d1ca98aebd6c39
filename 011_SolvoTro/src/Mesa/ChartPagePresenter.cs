/*
 * Loads chart data for a page on a BackgroundWorker and applies it to the views in the worker's
 * completion handler. ReloadCharts marks each of the view's charts as loading and starts the
 * worker unless it is busy. OnLoadCharts fetches each chart's name, XML, edit flag and data from
 * the chart model. OnChartsLoaded then copies these values onto each chart and clears its loading
 * state. GetChartActions builds the ordered menu actions from the view's customize and
 * single-chart flags.
 */
using MesaApi;
using MesaUtilities;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mesa
{
    public class ChartPagePresenter : IChartPagePresenter
    {
        private BackgroundWorker _backgroundWorker = null;

        public IChartPageView View { get; set; }
        public IChartModel ChartModel { get; set; }
        public IChartPagesModel PageModel { get; set; }
        public ChartPage PageInfo { get; set; }
        public bool HasLoaded { get; private set; }

        public ChartPagePresenter(IChartPageView view, IChartModel chartModel, IChartPagesModel pageModel)
        {
            View = view;
            ChartModel = chartModel;
            PageModel = pageModel;
            // A single worker is reused for every reload, so its handlers are attached only here.
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += OnLoadCharts;
            _backgroundWorker.RunWorkerCompleted += OnChartsLoaded;
        }

        /// <summary>
        /// Reads each chart's name, definition and data from the chart model off the UI thread.
        /// </summary>
        void OnLoadCharts(object sender, DoWorkEventArgs e)
        {
            // Each result is an array of chart, data, name, XML and edit flag. OnChartsLoaded
            // reads these back by position, so both methods must keep the same order.
            List<IChartView> chartList = (List<IChartView>)e.Argument;
            List<object[]> results = new List<object[]>();
            foreach (IChartView chart in chartList)
            {
                string chartName, chartXml;
                bool canEdit;
                System.Data.DataTable data = ChartModel.GetChartDataById(chart.ChartId, out chartName, out chartXml, out canEdit);
                results.Add(new object[] { chart, data, chartName, chartXml, canEdit });
            }
            e.Result = results;
        }

        void OnChartsLoaded(object sender, RunWorkerCompletedEventArgs e)
        {
            // On error the exception is handled and no chart is updated, so every chart stays in
            // its loading state.
            if (e.Error != null)
            {
                CustomExceptionHandler.HandleException(e.Error);
                return;
            }
            foreach (object[] result in (List<object[]>)e.Result)
            {
                IChartView chart = (IChartView)result[0];
                chart.ChartName = (string)result[2];
                chart.ChartXml = (string)result[3];
                chart.CanEdit = (bool)result[4];
                // Only ChartView instances receive the data table; other IChartView
                // implementations get only the name, XML and edit flag.
                ChartView view = chart as ChartView;
                if (view != null)
                    view.SetData((System.Data.DataTable)result[1]);
                chart.SetLoading(false);
            }
        }
        
        public void ReloadCharts()
        {         
            // HasLoaded becomes true on the first request, before any data arrives.
            HasLoaded = true;

            var chartList = View.GetCharts();

            ReloadCharts(chartList);
        }

        void ReloadCharts(List<IChartView> chartList)
        {
            for (int i = 0; i < chartList.Count; i++)
            {
                chartList[i].SetLoading(true);
            }

            // If a load is already running, this request is dropped but its charts stay marked as
            // loading. Only charts in the running worker's list are updated when it completes.
            if (_backgroundWorker.IsBusy == false)
            {
                _backgroundWorker.RunWorkerAsync(chartList);
            }
        }

        public List<ChartAction> GetChartActions()
        {
            // Example with customizing on and several charts, as the helper shows it: Customize,
            // Find, separator, Maximize, Print, ListItems, separator, ShowValueLabels, HideGroup,
            // ShowHiddenGroups, separator, RemoveFromPage.
            List<ChartAction> actions = new List<ChartAction>();

            if (View.AllowCustomize)
            {
                actions.Add(new ChartAction() { ActionType = ChartActionType.Customize, IsFirstInGroup = true });
            }
            if (!View.IsSingleChart)
            {
                actions.Add(new ChartAction() { ActionType = ChartActionType.Find });
                actions.Add(new ChartAction() { ActionType = ChartActionType.Maximize, IsFirstInGroup = true });
            }

            actions.Add(new ChartAction() { ActionType = ChartActionType.Print });

            if (View.AllowCustomize)
            {
                actions.Add(new ChartAction() { ActionType = ChartActionType.ListItems });
            }

            actions.Add(new ChartAction() { ActionType = ChartActionType.ShowValueLabels, IsFirstInGroup = true });
            actions.Add(new ChartAction() { ActionType = ChartActionType.HideGroup });
            actions.Add(new ChartAction() { ActionType = ChartActionType.ShowHiddenGroups });

            if (!View.IsSingleChart)
            {                
                actions.Add(new ChartAction() { ActionType = ChartActionType.RemoveFromPage, IsFirstInGroup = true });
            }
            return actions;
        }

        public void DoAction(IChartView chart, ChartActionType action)
        {
            if ((action != ChartActionType.Invalid) && (chart != null))
            {

            }
        }
    }
}
