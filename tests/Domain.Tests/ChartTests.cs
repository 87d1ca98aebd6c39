/*
 * Feeds hand-built chart responses to FlotChartProcessor and checks the Flot model it prepares.
 * The series points and axis ticks come from ChartDataTable, while the values in ChartRawDataTable
 * are kept as given. A response with ErrorText set yields a model that carries the error but has
 * no data or options. The Table helper builds both tables with a Category column and an Amount
 * column.
 */
using System.Data;
using System.Linq;
using Mesa;
using Models;
using Xunit;

namespace Domain.Tests
{
    public class ChartTests
    {
        [Fact]
        public void ALineChartBecomesOneFlotSeriesWithTicksAndRawLabels()
        {
            var chart = new CBChartResponse
            {
                ChartDataTable = Table(("Q1", "5"), ("Q2", "7"), ("*CBNone*", "n/a")),
                ChartRawDataTable = Table(("Q1", "5,000.50"), ("Q2", "7,000.00"), ("*CBNone*", "")),
                ChartSettings = new MesaChartSettingsBase { ChartType = ChartType.LineChart, ChartName = "Revenue by quarter", ObjectType = 30 },
            };

            var model = (FlotChartModel)new FlotChartProcessor().PrepareChartModel(chart);

            Assert.Equal("LineFlotChart", model.flotAdditionalInfo.chartType);
            FlotData series = Assert.Single(model.flotData);
            Assert.Equal("Amount", series.label);
            // A value that is not a number plots as 0; the *CBNone* category shows as None.
            Assert.Equal(new[] { "0,5", "1,7", "2,0" }, ((object[])series.data).Select(p => string.Join(",", (object[])p)));
            // Each tick pairs a point's index with its category label.
            Assert.Equal(new[] { "0,Q1", "1,Q2", "2,None" }, ((object[])model.flotOptions.xaxis.ticks).Select(p => string.Join(",", (object[])p)));
            // The raw series keeps the formatted string as its value and does not parse it.
            Assert.Equal("5,000.50", ((object[])((object[])model.flotRawData[0].data)[0])[1]);
            Assert.True(model.flotOptions.series.lines.show);
        }

        [Fact]
        public void AChartWithErrorTextGetsNoDataOrOptions()
        {
            var chart = new CBChartResponse
            {
                ChartDataTable = Table(("Q1", "5")),
                ChartRawDataTable = Table(("Q1", "5")),
                ChartSettings = new MesaChartSettingsBase { ChartType = ChartType.PieChart, ErrorText = "No rows" },
            };

            var model = (FlotChartModel)new FlotChartProcessor().PrepareChartModel(chart);

            Assert.Equal("No rows", model.flotAdditionalInfo.errorText);
            Assert.Empty(model.flotData);
            Assert.Null(model.flotOptions);
        }

        /// <summary>
        /// Columns added by name alone are string columns, so every value stays text until the
        /// processor parses it.
        /// </summary>
        private static DataTable Table(params (string Category, string Amount)[] rows)
        {
            var table = new DataTable();
            table.Columns.Add("Category");
            table.Columns.Add("Amount");
            foreach (var row in rows)
            {
                table.Rows.Add(row.Category, row.Amount);
            }
            return table;
        }
    }
}
