using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SolvoTro
{
	public class Plugin_Chart : Mesa.WinViewBase
	{
		private System.ComponentModel.IContainer components;
		private Mesa.ChartView torlaroChart = null;
		private Mesa.ChartPageHelper _processor;

		public Plugin_Chart()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.torlaroChart = new Mesa.ChartView();
			this.torlaroChart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(this.torlaroChart);
			this.SuspendLayout();
			// 
			// Plugin_Chart
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "Plugin_Chart";
			this.Size = new System.Drawing.Size(325, 248);
			this.ResumeLayout(false);

		}
        #region Init
        //-------------------------------------------------------------------------
        // Function    : Initialize()
        // Description : Initializes the UserControl
        // Arguments   : 
        // Returns     : None
        //-------------------------------------------------------------------------
        protected override void Initialize()
        {
            // The base class is initialized first, because MesaApiUi, MainForm and ParentForm are
            // passed to the helper below.
            base.Initialize();

            torlaroChart.FieldId = "[63],1443";

            _processor = new Mesa.ChartPageHelper(MesaApiUi, MainForm, ParentForm, true, true);

            // The chart is registered with the helper before the first reload, so the reload
            // includes it.
            _processor.AddChart(torlaroChart);

            _processor.Presenter.ReloadCharts();
        }

		//-------------------------------------------------------------------------
        // Function    : DataLoaded()
        // Description : Called of the base class indicating that the ObjectID has changed
		//                 and now DataLoaded indicates that the ObjectID has been loaded
		//                 and is now avaiable
        // Arguments   : 
        // Returns     : None
        //-------------------------------------------------------------------------
		public override void DataLoaded()
		{
			base.DataLoaded();
			// The chart identifier follows the loaded record, so the charts are reloaded each time
			// the record changes.
			torlaroChart.ChartId = Controller.ObjectId;

			_processor.ReloadCharts();
		}

		//-------------------------------------------------------------------------
		// Function    : GetValues()
		// Description : Main function used to update MESA. 
		// Arguments   : 
		// Returns     : None 
		//-------------------------------------------------------------------------
		public override Dictionary<string,object> GetValues()
		{
			// The chart name is written under field 1026 only when the chart reports unsaved
			// changes. Otherwise an empty dictionary is returned and nothing is sent.
			if (torlaroChart.NeedsSave)
			{
				Controller.SetValue(1026, torlaroChart.ChartName);
				return base.GetValues();
			}
			else return new Dictionary<string, object>();
		}

		#endregion
	} // Plugin_Chart
} // SolvoTro
