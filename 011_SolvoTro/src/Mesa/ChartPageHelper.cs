/*
 * Serves as the chart page view. It stores ChartView instances and gives each one a context menu
 * built from the presenter's action list. It passes reload requests to the presenter. The
 * constructor creates a ChartPagePresenter that uses the same API object for both models, so
 * Presenter exists before any chart is added. Find results go to the main form only when one was
 * supplied.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Models;
using ElneVik;
using Infragistics.Win.UltraWinToolbars;

namespace Mesa
{
    public class ChartPageHelper : IChartPageView
    {
        private List<ChartView> _chartList = new List<ChartView>();
        
        private IMainForm _mainForm = null;
        private Form _window;
        private MesaApiUi _mesaApiUi;

        public List<SplitContainer> Containers { get; set; }

        /// <summary>
        /// The parent is set and the chart is stored before its menu is built, so later GetCharts
        /// calls include it.
        /// </summary>
        public void AddChart(ChartView chart)
        {
            chart.ParentView = this;

            _chartList.Add(chart);
            LoadChartContextMenu(chart);
        }
        
        /// <summary>
        /// A new list is built on each call, in the order the charts were added, so callers cannot
        /// change the stored list through it.
        /// </summary>
        public List<IChartView> GetCharts()
        {
            List<IChartView> chartList = new List<IChartView>(_chartList.Count);

            for (int i = 0; i < _chartList.Count; i++)
            {
                chartList.Add(_chartList[i]);
            }

            return chartList;
        }

        public void ReloadCharts()
        {
            Presenter.ReloadCharts();
        }

        #region IChartPageView
        public bool IsSingleChart { get; set; }
        public bool AllowCustomize { get; set; }
        public IChartPagePresenter Presenter { get; set; }
        #endregion

        public ChartPageHelper(MesaApiUi mesaApi, IMainForm mainForm, Form window, bool singleChart, bool customizable)
        {
            _mainForm = mainForm;
            _mesaApiUi = mesaApi;
            _window = window;
            this.IsSingleChart = singleChart;
            this.AllowCustomize = customizable;

            this.Presenter = new ChartPagePresenter(this, mesaApi, mesaApi);
        }

        /// <summary>
        /// Creates one menu item per action, tagged with its ActionType. A separator goes before
        /// each group-starting action except the first item, so a leading group flag adds none. If
        /// the presenter returns null, the chart's menu is set to null.
        /// </summary>
        void LoadChartContextMenu(ChartView chart)
        {
            ContextMenuStrip menu = null;

            List<ChartAction> actions = Presenter.GetChartActions();
            if (actions != null)
            {
                menu = new ContextMenuStrip();
                for (int i = 0; i < actions.Count; i++)
                {
                    ChartAction action = actions[i];
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(action.ActionType.ToString());
                    menuItem.Tag = action.ActionType;
                    if (action.IsFirstInGroup && (menu.Items.Count > 0))
                    {
                        menu.Items.Add(new ToolStripSeparator());
                    }
                    menu.Items.Add(menuItem);
                }
                // The menu's Tag points back to its chart, so code holding the menu can reach the
                // chart.
                menu.Tag = chart;
            }

            chart.ContextMenuStrip = menu;
        }

        public void ListFindResults(int objectType, Guid resultSetId)
        {
            if (CanListFindResults())
            {
                _mainForm.ShowFindResults(objectType, resultSetId);
            }
        }

        public bool CanListFindResults()
        {
            return (_mainForm != null);
        }
    }
}
