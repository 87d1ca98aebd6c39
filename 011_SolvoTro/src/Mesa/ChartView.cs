/*
 * Draws a grouped bar chart from a DataTable, both on screen and on a printer, through one Draw
 * routine. SetData, SetLoading, ShowChartValues and ChartName store their state and invalidate the
 * control, so the next OnPaint redraws with it. PrintChart reuses Draw with the page's margin
 * bounds. The highlighted cell and the value labels only change how bars are painted. Most other
 * properties just hold values for IChartView callers.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// One chart of a chart page: a bar chart of its data table (first column the categories,
    /// the other numeric columns the series), with its name as title, value labels on demand,
    /// and a loading notice while the page reloads it.
    /// </summary>
    public class ChartView : UserControl, IChartView
    {
        /// <summary>
        /// A series takes the colour at its series index modulo 5, so a sixth series reuses the
        /// first colour.
        /// </summary>
        private static readonly Color[] SeriesColors = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple };
        private DataTable _data;
        private bool _loading;
        private string _chartName = string.Empty;

        public ChartView()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            // A value of -1 matches no row or column, so no bar is lightened until a caller sets
            // both.
            HighlightedRow = -1;
            HighlightedColumn = -1;
        }

        public string FieldId { get; set; }
        public IChartPageView ParentView { get; set; }
        public bool CanEdit { get; set; }
        public bool MarkedAsCopy { get; set; }
        public Guid ChartId { get; set; }
        public MesaChartSettings ChartSettings { get; set; }
        public string ChartXml { get; set; }
        public int HighlightedRow { get; set; }
        public int HighlightedColumn { get; set; }
        public bool Selected { get; set; }
        public bool NeedsSave { get; set; }
        /// <summary>
        /// IsDead is set only by SetData, and it becomes true when null data is passed.
        /// </summary>
        public bool IsDead { get; private set; }

        private bool _showValues;
        public bool ShowChartValues
        {
            get { return _showValues; }
            set { _showValues = value; Invalidate(); }
        }

        public string ChartName
        {
            get { return _chartName; }
            set { _chartName = value ?? string.Empty; Invalidate(); }
        }

        public DataTable ChartDataTable
        {
            get { return _data; }
        }

        /// <summary>Shows the data the page presenter read for this chart.</summary>
        public void SetData(DataTable data)
        {
            _data = data;
            IsDead = data == null;
            Invalidate();
        }

        public bool CanShowValues()
        {
            // This also returns true for a one-column table, which Draw leaves without bars.
            return _data != null && _data.Rows.Count > 0;
        }

        public void SetLoading(bool loading)
        {
            _loading = loading;
            Invalidate();
        }

        public void PrintChart(PrinterSettings printer)
        {
            using (PrintDocument doc = new PrintDocument())
            {
                if (printer != null)
                    doc.PrinterSettings = printer;
                // The handler never sets HasMorePages, so exactly one page prints, drawn inside
                // the printer's margin bounds.
                doc.PrintPage += delegate(object s, PrintPageEventArgs e) { Draw(e.Graphics, e.MarginBounds); };
                doc.Print();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientRectangle);
        }

        private void Draw(Graphics g, Rectangle bounds)
        {
            // The title gets a "* " prefix when CanEdit is true and a " (copy)" suffix when
            // MarkedAsCopy is true.
            string title = (CanEdit ? "* " : string.Empty) + _chartName + (MarkedAsCopy ? " (copy)" : string.Empty);
            g.DrawString(title, Font, Brushes.Black, bounds.X + 4, bounds.Y + 4);
            if (_loading)
            {
                g.DrawString("Loading...", Font, Brushes.Gray, bounds.X + 4, bounds.Y + 24);
                // While loading, only the title and the notice are drawn, even if data is present.
                return;
            }
            // Bars need one category column plus at least one series column.
            if (_data == null || _data.Rows.Count == 0 || _data.Columns.Count < 2)
                return;
            // The plot leaves 10 px on each side, 26 px for the title and 22 px for the category
            // labels. For example, bounds of 300x200 at 0,0 give a plot 280 wide and 152 high.
            Rectangle plot = Rectangle.FromLTRB(bounds.Left + 10, bounds.Top + 26, bounds.Right - 10, bounds.Bottom - 22);
            int series = _data.Columns.Count - 1;
            // Because max starts at 0, negative values never raise it. Cells are read with 0 as
            // ParseDouble's second argument.
            double max = 0;
            foreach (DataRow row in _data.Rows)
                for (int c = 1; c <= series; c++)
                    max = Math.Max(max, MesaUtilsBase.ParseDouble(row[c], 0));
            // Returning here when max is 0 or less avoids dividing by zero in the height
            // calculation.
            if (max <= 0 || plot.Width <= 0 || plot.Height <= 0)
                return;
            // Example: 4 rows in a plot 280 wide give groups 70 wide. With 2 series, each bar is
            // (70-6)/2 = 32 wide, and 3 px of space is left on each side of a group.
            float groupWidth = (float)plot.Width / _data.Rows.Count;
            float barWidth = Math.Max(1f, (groupWidth - 6) / series);
            for (int r = 0; r < _data.Rows.Count; r++)
            {
                DataRow row = _data.Rows[r];
                for (int c = 1; c <= series; c++)
                {
                    double value = MesaUtilsBase.ParseDouble(row[c], 0);
                    // The largest value fills the plot height. For example, a value of 50 with max
                    // 200 in a plot 152 high gives a bar 38 high.
                    float height = (float)(value / max * plot.Height);
                    RectangleF bar = new RectangleF(plot.X + r * groupWidth + 3 + (c - 1) * barWidth, plot.Bottom - height, barWidth, height);
                    Color color = SeriesColors[(c - 1) % SeriesColors.Length];
                    // HighlightedColumn counts table columns, so 1 is the first series, while
                    // HighlightedRow is a 0-based row index.
                    if (r == HighlightedRow && c == HighlightedColumn)
                        color = ControlPaint.Light(color);
                    using (SolidBrush brush = new SolidBrush(color))
                        g.FillRectangle(brush, bar);
                    if (_showValues)
                        g.DrawString(value.ToString("N0"), Font, Brushes.Black, bar.X, bar.Y - Font.Height);
                }
                // The category text goes into the 22 px strip below the plot, lined up with its
                // group's first bar.
                g.DrawString(Convert.ToString(row[0]), Font, Brushes.Black, plot.X + r * groupWidth + 3, plot.Bottom + 2);
            }
        }
    }
}
