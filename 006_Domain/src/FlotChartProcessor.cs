/*
 * Turns a chart response into a model for the Flot charting library. PrepareChartModel maps the
 * source chart type through ConvertCBChartToFlotChart and always fills the additional-info block.
 * Only when the mapped type is valid and no error text is set does it build series and options.
 * Each mapped type has its own branch that turns the rows or columns of ChartDataTable into
 * FlotData series (plotted, integer-parsed values) and of ChartRawDataTable into FlotRawData
 * series (label and untouched value pairs). A final switch then sets the display options, axis
 * ticks and colours that match the type.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using Models;

namespace Domain
{
    public class FlotChartProcessor : IChartProcessor
	{
        /// <summary>
        /// Returns a FlotChartModel typed as object. ChartSettings must be set. For a valid type,
        /// both tables need at least two columns: column 0 holds the category or x value and column
        /// 1 (onward) the values. Otherwise the Columns[1] and ItemArray[1] lookups below throw.
        /// </summary>
        public object PrepareChartModel(Models.CBChartResponse chartInformation)
        {
            FlotChartModel chartTarget = new FlotChartModel();

            Mesa.ChartType chartType = chartInformation.ChartSettings.ChartType;

            // The series flag decides between single and multi-series shapes, for example
            // ColumnChart becomes BarFlotChart without series and BarsStackedFlotChart with them.
            FlotChartType convertedChart = ConvertCBChartToFlotChart(chartType, chartInformation.ChartSettings.HasSeries);

            // The mapped type travels as its enum name, and both axis labels are always empty
            // strings.
            FlotAdditionalInfo chartInfo = new FlotAdditionalInfo()
            {
                chartType = convertedChart.ToString(),
                objectType = chartInformation.ChartSettings.ObjectType,
                errorText = chartInformation.ChartSettings.ErrorText,
                chartLabel = chartInformation.ChartSettings.ChartName,
                xLabel = string.Empty,
                yLabel = string.Empty
            };

            chartTarget.flotAdditionalInfo = chartInfo;

            // An InValid type (any source type not listed in the mapping) or any error text skips
            // all series building. The model then carries only the info block, an empty flotData
            // array and no options or raw data.
            if ((convertedChart != FlotChartType.InValid) && (string.IsNullOrEmpty(chartInfo.errorText)))
            {
                //Setup Flot data
                FlotData flotData = new FlotData();
                // These two instances are used as-is only by the line branch; every other branch
                // replaces them with a fresh instance per series.
                FlotRawData flotRawData = new FlotRawData();

                List<FlotData> flotDataList = new List<FlotData>();
                List<FlotRawData> flotRawDataList = new List<FlotRawData>();

                // Ticks and points are kept as two-element [index, value] arrays so each point
                // lines up with the tick sharing its index.
                List<object> xAxisValues = new List<object>();
                List<object> yAxisValues = new List<object>();
                List<object> dataValueLabels = new List<object>();

                string xAxisValue = "";

                // Only the pie, donut, pyramid and funnel branch writes this value.
                string xAxisValue2 = "";

                //Prepare data for the chart
                if (convertedChart == FlotChartType.LineFlotChart)
                {
                    // A plain line chart is a single series, labelled by the name of column 1 in
                    // each table.
                    flotData.label = chartInformation.ChartDataTable.Columns[1].ToString();
                    flotRawData.label = chartInformation.ChartRawDataTable.Columns[1].ToString();

                    //Data
                    flotData.curvedLines = new
                    {
                        active = true
                    };

                    //X Axis Label
                    int count = 0;

                    // Each row adds one tick from column 0 and one point from column 1, both at
                    // the row index. Rows ("North", "12") and ("*CBNone*", "abc") give ticks
                    // [0,"North"], [1,"None"] and points [0,12], [1,ParseInteger's result with 0
                    // given as its default].
                    foreach (System.Data.DataRow row in chartInformation.ChartDataTable.Rows)
                    {
                        xAxisValue = "";

                        DateTime date;

                        // A value that parses as a date under the current culture is shown as its
                        // short date, dropping any time part. Any other value is shown as text,
                        // with the *CBNone* marker replaced by "None".
                        if (DateTime.TryParse(row.ItemArray[0].ToString(), out date)) {
                            xAxisValue = date.ToShortDateString();
                        }
                        else
                        {
                            xAxisValue = row.ItemArray[0].ToString();
                            xAxisValue = (xAxisValue == "*CBNone*" ? "None" : xAxisValue);
                        }

                        xAxisValues.Add(new object[] { count, xAxisValue });

                        yAxisValues.Add(new object[] { count, MesaUtilsBase.ParseInteger(row.ItemArray[1], 0) });

                        count += 1;
                    }

                    // ToArray copies the list, so the series keeps its points even if the list
                    // changes later.
                    flotData.data = yAxisValues.ToArray();

                    flotDataList.Add(flotData);

                    //Add labels.
                    count = 0;

                    // Raw rows are kept as [label text, untouched cell value] pairs, with no
                    // integer parsing or date formatting.
                    foreach (System.Data.DataRow row in chartInformation.ChartRawDataTable.Rows)
                    {
                        dataValueLabels.Add(new object[] { row.ItemArray[0].ToString(), row.ItemArray[1] });

                        count += 1;
                    }

                    flotRawData.data = dataValueLabels.ToArray();

                    flotRawDataList.Add(flotRawData);
                }
                else if ((convertedChart == FlotChartType.PieFlotChart) || (convertedChart == FlotChartType.DonutFlotChart) || (convertedChart == FlotChartType.PyramidFlotChart) || (convertedChart == FlotChartType.FunnelFlotChart))
                {
                    // Local references let the pyramid and funnel case swap in sorted copies
                    // without touching the properties on chartInformation.
                    System.Data.DataTable dataTable = chartInformation.ChartDataTable;
                    System.Data.DataTable rawDataTable = chartInformation.ChartRawDataTable;

                    //Order by total value - value axis
                    if ((convertedChart == FlotChartType.PyramidFlotChart) || (convertedChart == FlotChartType.FunnelFlotChart))
                    {
                        // Sorting column 1 descending puts the largest segment first. Setting
                        // DefaultView.Sort still changes the default view of the response's own
                        // tables; ToTable then copies the rows in sorted order.
                        dataTable.DefaultView.Sort = dataTable.Columns[1].ColumnName + " desc";
                        dataTable = dataTable.DefaultView.ToTable();

                        rawDataTable.DefaultView.Sort = rawDataTable.Columns[1].ColumnName + " desc";
                        rawDataTable = rawDataTable.DefaultView.ToTable();
                    }

                    //Data
                    int count = 0;

                    // Each row becomes its own series whose data is a single number rather than a
                    // list of points, labelled by its formatted category.
                    foreach (System.Data.DataRow row in dataTable.Rows)
                    {
                        xAxisValue2 = "";

                        DateTime date;

                        if (DateTime.TryParse(row.ItemArray[0].ToString().ToString(), out date))
                        {
                            xAxisValue2 = date.ToShortDateString();
                        }
                        else
                        {
                            xAxisValue2 = row.ItemArray[0].ToString();
                            xAxisValue2 = (xAxisValue2 == "*CBNone*" ? "None" : xAxisValue2);
                        }

                        flotData = new FlotData();
                        flotData.label = xAxisValue2;
                        flotData.data = MesaUtilsBase.ParseInteger(row.ItemArray[1], 0);

                        flotDataList.Add(flotData);

                        count += 1;
                    }

                    //Labels
                    count = 0;

                    // The raw side likewise holds one series per row, pairing the row label with
                    // its unparsed value.
                    foreach (System.Data.DataRow row in rawDataTable.Rows)
                    {
                        flotRawData = new FlotRawData();
                        flotRawData.label = row.ItemArray[0].ToString();
                        flotRawData.data = row.ItemArray[1];

                        flotRawDataList.Add(flotRawData);

                        count += 1;
                    }
                }
                else if (((convertedChart == FlotChartType.BarsStackedFlotChart) && (chartInformation.ChartSettings.HasSeries)) || (convertedChart == FlotChartType.LinesStackedFlotChart) || (convertedChart == FlotChartType.BarsNotStackedFlotChart) || (convertedChart == FlotChartType.LinesNotStackedFlotChart))
                {
                    // Despite their names, rowCount here indexes columns and colCount indexes
                    // rows. Column 0 supplies the x ticks and each later column becomes one
                    // series.
                    int rowCount = 0;
                    int colCount = 0;

                    //Xaxis value stored on first column
                    foreach (System.Data.DataColumn col in chartInformation.ChartDataTable.Columns)
                    {
                        // Only the first column (index 0) is read as category labels, one tick per
                        // row.
                        if (rowCount == 0)
                        {
                            colCount = 0;

                            foreach (System.Data.DataRow row in chartInformation.ChartDataTable.Rows)
                            {
                                xAxisValue = "";

                                DateTime date;

                                if (DateTime.TryParse(row.ItemArray[rowCount].ToString(), out date))
                                {
                                    xAxisValue = date.ToShortDateString();
                                }
                                else
                                {
                                    xAxisValue = row.ItemArray[rowCount].ToString();
                                    xAxisValue = (xAxisValue == "*CBNone*" ? "None" : xAxisValue);
                                }

                                xAxisValues.Add(new object[] { colCount, xAxisValue });

                                colCount += 1;
                            }
                        }
                        else
                        {
                            // Each later column becomes a series labelled by its column name.
                            // Columns "Month", "North", "South" with rows (Jan,5,7) and (Feb,3,4)
                            // give ticks [0,Jan], [1,Feb], series North [[0,5],[1,3]] and series
                            // South [[0,7],[1,4]].
                            flotData = new FlotData();

                            // The shared list is cleared for each series; this is possible only
                            // because the previous series already took a copy through ToArray.
                            yAxisValues.Clear();

                            flotData.label = (col.ColumnName == "*CBNone*" ? "None" : col.ColumnName);
                            flotData.curvedLines = new
                            {
                                active = true
                            };

                            colCount = 0;

                            foreach (System.Data.DataRow row in chartInformation.ChartDataTable.Rows)
                            {
                                yAxisValues.Add(new object[] { colCount, MesaUtilsBase.ParseInteger(row.ItemArray[rowCount], 0) });

                                colCount += 1;
                            }

                            flotData.data = yAxisValues.ToArray();

                            flotDataList.Add(flotData);
                        }

                        rowCount += 1;
                    }

                    rowCount = 0;
                    colCount = 0;

                    // Column 0 of the raw table is captured first, by row index, so every later
                    // column can pair its values with the matching category text.
                    string[] xaxisValueArray = new string[chartInformation.ChartRawDataTable.Rows.Count];

                    foreach (System.Data.DataColumn col in chartInformation.ChartRawDataTable.Columns)
                    {

                        if (rowCount == 0)
                        {
                            colCount = 0;

                            foreach (System.Data.DataRow row in chartInformation.ChartRawDataTable.Rows)
                            {
                                xaxisValueArray[colCount] = row.ItemArray[rowCount].ToString();

                                colCount += 1;
                            }
                        }
                        else
                        {
                            flotRawData = new FlotRawData();

                            dataValueLabels.Clear();

                            flotRawData.label = col.ColumnName;

                            colCount = 0;

                            foreach (System.Data.DataRow row in chartInformation.ChartRawDataTable.Rows)
                            {
                                // A DBNull cell is sent as 0 so each raw pair carries a value.
                                dataValueLabels.Add(new object[] { xaxisValueArray[colCount].ToString(), row.ItemArray[rowCount] == DBNull.Value ? 0 : row.ItemArray[rowCount] });

                                colCount += 1;
                            }

                            flotRawData.data = dataValueLabels.ToArray();

                            flotRawDataList.Add(flotRawData);
                        }

                        rowCount += 1;
                    }
                }
                else if (convertedChart == FlotChartType.BarFlotChart)
                {
                    // Without series, each row becomes its own one-point series, labelled by its
                    // category and placed at its row index. The ticks still name every bar.
                    int count = 0;

                    foreach (System.Data.DataRow row in chartInformation.ChartDataTable.Rows)
                    {
                        //Data
                        flotData = new FlotData();

                        yAxisValues.Clear();

                        xAxisValue = "";

                        DateTime date;

                        if (DateTime.TryParse(row.ItemArray[0].ToString(), out date))
                        {
                            xAxisValue = date.ToShortDateString();
                        }
                        else
                        {
                            xAxisValue = row.ItemArray[0].ToString();
                            xAxisValue = (xAxisValue == "*CBNone*" ? "None" : xAxisValue);
                        }

                        flotData.label = xAxisValue.ToString();
                        flotData.curvedLines = new
                        {
                            active = true
                        };

                        xAxisValues.Add(new object[] { count, xAxisValue });
                        yAxisValues.Add(new object[] { count, MesaUtilsBase.ParseInteger(row.ItemArray[1], 0) });

                        count += 1;

                        flotData.data = yAxisValues.ToArray();

                        flotDataList.Add(flotData);
                    }

                    //Labels
                    count = 0;

                    // Raw data mirrors the plotted side, holding one single-pair series per row.
                    foreach (System.Data.DataRow row in chartInformation.ChartRawDataTable.Rows)
                    {
                        //Data
                        flotRawData = new FlotRawData();

                        dataValueLabels.Clear();

                        flotRawData.label = row.ItemArray[0].ToString();

                        dataValueLabels.Add(new object[] { row.ItemArray[0].ToString(), row.ItemArray[1] });

                        count += 1;

                        flotRawData.data = dataValueLabels.ToArray();

                        flotRawDataList.Add(flotRawData);
                    }
                }
                else if ((convertedChart == FlotChartType.BarsStackedFlotChart) && (!chartInformation.ChartSettings.HasSeries))
                {
                    // Stacked bars without series build one bar: a single tick at x = 0 named
                    // after column 1's header, plus one series per row, each with one point at x =
                    // 0. The stack option set below piles those points into a single column.
                    xAxisValue = "";

                    DateTime date;

                    if (DateTime.TryParse(chartInformation.ChartDataTable.Columns[1].ColumnName, out date))
                    {
                        xAxisValue = date.ToShortDateString();
                    }
                    else
                    {
                        xAxisValue = chartInformation.ChartDataTable.Columns[1].ColumnName;
                        xAxisValue = (xAxisValue == "*CBNone*" ? "None" : xAxisValue);
                    }

                    xAxisValues.Add(new object[] { 0, xAxisValue });

                    //Data
                    int count = 0;

                    foreach (System.Data.DataRow row in chartInformation.ChartDataTable.Rows)
                    {
                        flotData = new FlotData();

                        yAxisValues.Clear();

                        xAxisValue = "";

                        // The same date-or-text rule as the tick label turns each row's column 0
                        // into that series' label.
                        if (DateTime.TryParse(row.ItemArray[0].ToString(), out date))
                        {
                            xAxisValue = date.ToShortDateString();
                        }
                        else
                        {
                            xAxisValue = row.ItemArray[0].ToString();
                            xAxisValue = (xAxisValue == "*CBNone*" ? "None" : xAxisValue);
                        }

                        flotData.label = xAxisValue.ToString();
                        flotData.curvedLines = new
                        {
                            active = true
                        };

                        yAxisValues.Add(new object[] { 0, MesaUtilsBase.ParseInteger(row.ItemArray[1], 0) });

                        count += 1;

                        flotData.data = yAxisValues.ToArray();

                        flotDataList.Add(flotData);
                    }

                    //Labels
                    count = 0;

                    foreach (System.Data.DataRow row in chartInformation.ChartRawDataTable.Rows)
                    {
                        flotRawData = new FlotRawData();

                        dataValueLabels.Clear();

                        flotRawData.label = row.ItemArray[0].ToString();

                        dataValueLabels.Add(new object[] { row.ItemArray[0].ToString(), row.ItemArray[1] });

                        count += 1;

                        flotRawData.data = dataValueLabels.ToArray();

                        flotRawDataList.Add(flotRawData);
                    }
                }

                // Both arrays are stored even when a branch added nothing, so a valid type with
                // empty tables still yields empty arrays rather than null.
                chartTarget.flotData = flotDataList.ToArray();

                chartTarget.flotRawData = flotRawDataList.ToArray();

                FlotOptions flotOptions = new FlotOptions();

                // Options depend only on the mapped type. The tick list gathered above is used
                // only by the bar and line cases.
                switch (convertedChart)
                {
                    case FlotChartType.BarFlotChart:
                    case FlotChartType.BarsStackedFlotChart:
                    case FlotChartType.BarsNotStackedFlotChart:
                        // Stacking is on only for the stacked bar type. Bars are 0.8 units wide
                        // and centred on their integer x index, so they sit on their ticks.
                        flotOptions.series.stack = (convertedChart == FlotChartType.BarsStackedFlotChart);

                        flotOptions.series.bars.show = true;
                        flotOptions.series.bars.barWidth = 0.8d;
                        flotOptions.series.bars.align = "center";
                        flotOptions.series.bars.horizontal = false;
                        flotOptions.series.bars.fill = true;

                        flotOptions.xaxis = new FlotXAxis();
                        flotOptions.xaxis.show = true;
                        flotOptions.xaxis.ticks = xAxisValues.ToArray();

                        // The colour count follows the number of series built, for example one per
                        // row for a bar chart without series.
                        flotOptions.SetColors(flotDataList.Count);
                        break;
                    case FlotChartType.LineFlotChart:
                    case FlotChartType.LinesStackedFlotChart:
                    case FlotChartType.LinesNotStackedFlotChart:
                        // Lines are filled only when stacked, so stacked series read as layered
                        // areas.
                        flotOptions.series.stack = (convertedChart == FlotChartType.LinesStackedFlotChart);

                        flotOptions.series.lines.show = true;
                        flotOptions.series.lines.lineWidth = 3d;
                        flotOptions.series.lines.fill = (convertedChart == FlotChartType.LinesStackedFlotChart);

                        flotOptions.xaxis = new FlotXAxis();
                        flotOptions.xaxis.show = true;
                       
                        flotOptions.xaxis.ticks = xAxisValues.ToArray();

                        flotOptions.SetColors(flotDataList.Count);
                        break;
                    case FlotChartType.PieFlotChart:
                    case FlotChartType.DonutFlotChart:
                        flotOptions.series.pie.show = true;
                        // An inner radius of 0.3 leaves the hole that makes the donut; 0 draws a
                        // full pie.
                        flotOptions.series.pie.innerRadius = (convertedChart == FlotChartType.DonutFlotChart ? 0.3d : 0d);

                        flotOptions.SetColors(flotDataList.Count);
                        break;
                    case FlotChartType.PyramidFlotChart:
                    case FlotChartType.FunnelFlotChart:
                        flotOptions.series.pyramids.show = true;
                        flotOptions.series.pyramids.active = true;
                        // Pyramid and funnel share one plugin setting and differ only in mode.
                        // Segment labels are drawn on the left in black.
                        flotOptions.series.pyramids.mode = (convertedChart == FlotChartType.PyramidFlotChart ? "pyramid" : "funnel");
                        flotOptions.series.pyramids.label = new
                        {
                            active = true,
                            pos = "left",
                            color = "Black",
                            font = "0.8em Arial"
                        };

                        flotOptions.grid = new FlotGrid();

                        flotOptions.SetColors(flotDataList.Count);
                        break;
                    default:
                        break;
                }

                chartTarget.flotOptions = flotOptions;
            }
            else
            {
                // The failure path never sets flotOptions or flotRawData on the model.
                chartTarget.flotData = new FlotData[0];
            }

            return chartTarget;
        }

        /// <summary>
        /// Maps a source chart type and series flag to a Flot chart type. Any source type without a
        /// case below stays InValid, which makes PrepareChartModel skip all data building.
        /// </summary>
        public FlotChartType ConvertCBChartToFlotChart(Mesa.ChartType chartType, bool hasSeries)
        {
            FlotChartType converted = FlotChartType.InValid;

            switch (chartType)
            {
                case Mesa.ChartType.BarChart:
                case Mesa.ChartType.ColumnChart:
                case Mesa.ChartType.StepColumn:
                case Mesa.ChartType.StepBar:
                case Mesa.ChartType.CylinderColumnChart3D:
                case Mesa.ChartType.CylinderBarChart3D:
                    converted = hasSeries ? FlotChartType.BarsStackedFlotChart : FlotChartType.BarFlotChart;

                    break;
                case Mesa.ChartType.Chevrons:
                case Mesa.ChartType.ScatteredBalls:
                case Mesa.ChartType.RadialBars:
                case Mesa.ChartType.RadialCylinder3D:
                case Mesa.ChartType.BoxColumn3D:
                case Mesa.ChartType.BoxBar3D:
                    // These types always become stacked bars, whatever the series flag. Without
                    // series, PrepareChartModel routes them to its single-stacked-bar branch.
                    converted = FlotChartType.BarsStackedFlotChart;

                    break;
                case Mesa.ChartType.AreaChart:
                case Mesa.ChartType.LineChart:
                case Mesa.ChartType.SplineChart:
                case Mesa.ChartType.SmoothLine:
                case Mesa.ChartType.SmoothLine3D:
                case Mesa.ChartType.SplineAreaChart:                
                case Mesa.ChartType.Surface:
                case Mesa.ChartType.StepAreaChart:
                    // With series, these types become separate unstacked lines, one per data
                    // column; without series they form a single line.
                    converted = hasSeries ? FlotChartType.LinesNotStackedFlotChart : FlotChartType.LineFlotChart;

                    break;
                case Mesa.ChartType.StackAreaChart:
                case Mesa.ChartType.StackedArea100:
                case Mesa.ChartType.SplineRangeArea:
                case Mesa.ChartType.StackSplineAreaChart:
                    // These always stack and, through the line options, are drawn filled.
                    converted = FlotChartType.LinesStackedFlotChart;

                    break;
                case Mesa.ChartType.PieChart:
                case Mesa.ChartType.PieChart3D:
                    converted = FlotChartType.PieFlotChart;

                    break;
                case Mesa.ChartType.DoughnutChart:
                case Mesa.ChartType.DoughnutChart3D:
                    converted = FlotChartType.DonutFlotChart;

                    break;
                case Mesa.ChartType.StackedFunnel:
                case Mesa.ChartType.StackedFunnel100:
                    converted = FlotChartType.FunnelFlotChart;

                    break;
                case Mesa.ChartType.PyramidChart:
                case Mesa.ChartType.PyramidChart3D:
                // PolarPie shares the pyramid mapping, so it is drawn as a pyramid.
                case Mesa.ChartType.PolarPie:
                    converted = FlotChartType.PyramidFlotChart;

                    break;
            }

            return converted;
        }
    }
}
