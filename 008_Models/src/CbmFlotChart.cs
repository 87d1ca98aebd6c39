/*
 * Describes a flot chart as C# objects that Newtonsoft.Json turns into the chart's JavaScript
 * configuration. FlotChartModel bundles the data series, the raw pie data, the plot options and
 * extra rendering info. Most properties are nullable and marked NullValueHandling.Ignore, so
 * anything left null is dropped from the JSON and the client side applies its own defaults. The
 * constructors set chosen values explicitly: FlotOptions builds the series, grid, legend and a
 * starting palette, and FlotSeries builds every renderer switched off.
 */
using Newtonsoft.Json;

namespace Models
{
	// is pretty much a JS representation of a var flotChartModel in _Layout.cshtml
	public class FlotChartModel
	{
		// Data points for flot chart
		public FlotData[] flotData { get; set; }
		// Pre-processed raw data for  pie chart
		public FlotRawData[] flotRawData { get; set; }

		// Defines what data points and additional info for chart
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotOptions flotOptions { get; set; }
		/// <summary>
		/// When left null, the whole additional-info block is omitted from the JSON. flotData and
		/// flotRawData have no such attribute and are written as null.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotAdditionalInfo flotAdditionalInfo { get; set; }
	}

	// Represents a series of pre-processed data points for flot to create pie chart.
	public class FlotRawData
	{
		/// <summary>
		/// data is typed object, so any point or value shape the serializer can write may be passed
		/// through unchanged.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object data { get; set; }
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string label { get; set; }
	}

	// Represents a series of data points for flot to create chart.
	public class FlotData
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string color { get; set; }
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object data { get; set; }
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string label { get; set; }
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string highlightColor { get; set; }
		/// <summary>
		/// curvedLines is untyped, like data, and is emitted only when it is set.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object curvedLines { get; set; }
	}

	// Represents the way data series are displayed in the plot
	public class FlotOptions
	{
		/// <summary>
		/// Creates series, grid and legend with their own defaults and picks the five-colour
		/// palette through SetColors(-1). xaxis and yaxis stay null and are therefore omitted.
		/// </summary>
		public FlotOptions()
		{
			series = new FlotSeries();
			grid = new FlotGrid();
			legend = new FlotLegend();
			SetColors(-1);
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string[] colors { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotSeries series { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotGrid grid { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotLegend legend { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotXAxis xaxis { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotYAxis yaxis { get; set; }

		/// <summary>
		/// Replaces the whole colors array according to the series count. A count below 1 gives the
		/// five default colours, 1 to 6 gives a six-shade blue scale, and 7 or more gives a
		/// sixteen-shade scale. For example, 4 series get the six-shade set and 10 series get the
		/// sixteen-shade set. Call this again once the count is known to replace the constructor's
		/// choice.
		/// </summary>
		public void SetColors(int dataCount)
		{
			if (dataCount < 1)
				colors = new[] { "#edc240", "#afd8f8", "#cb4b4b", "#4da74d", "#9440ed" };
			else if (dataCount < 7)
				colors = new[] { "#0F4E79", "#14649C", "#2D7DB5", "#5C9AC6", "#8AB7D6", "#B9D4E6" };
			else
				colors = new[] { "#072134", "#092C45", "#0B3856", "#0D4368", "#0F4E79", "#12598A", "#14649C", "#166FAD", "#2D7DB5", "#458CBD", "#5C9AC6", "#73A9CE", "#8AB7D6", "#A2C5DE", "#B9D4E6", "#D0E2EF" };
		}
	}
	// Represents metadata for a FlotChartModel that is not a part of the plot
	// e.g. errors, information that determines the way the plot is rendered
	public class FlotAdditionalInfo
	{
		/// <summary>
		/// The strings start empty and objectType starts at -1. As a result, chartType, objectType
		/// and errorText, which lack the ignore attribute, are written as empty or -1 instead of
		/// null. chartLabel, xLabel and yLabel are omitted only if they are later set to null.
		/// </summary>
		public FlotAdditionalInfo()
		{
			chartType = string.Empty;
			objectType = -1;
			errorText = string.Empty;
			chartLabel = string.Empty;
			xLabel = string.Empty;
			yLabel = string.Empty;
		}

		public string chartType { get; set; }
		public int objectType { get; set; }
		public string errorText { get; set; }
		// this refers to the actual chart label plotted in the chart
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string chartLabel { get; set; }
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string xLabel { get; set; }
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string yLabel { get; set; }
	}
	public class FlotSeries
	{
		/// <summary>
		/// Every renderer object is created with show false, so each one appears in the JSON
		/// explicitly turned off and a caller switches on only the one it needs. clickable starts
		/// true, while stack, shadowSize, highlightColor and hoverable stay null and are omitted.
		/// </summary>
		public FlotSeries()
		{
			lines = new FlotLines();
			points = new FlotPoints();
			bars = new FlotBars();
			pie = new FlotPie();
			pyramids = new FlotPyramid();
			clickable = true;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotLines lines { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotPoints points { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotBars bars { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotPie pie { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public FlotPyramid pyramids { get; set; }

		/// <summary>
		/// stack is bool?, so unset, false and true stay distinct. Only the unset case is dropped
		/// from the JSON.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? stack { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? shadowSize { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string highlightColor { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? clickable { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? hoverable { get; set; }
	}

	public class FlotLines
	{
		/// <summary>
		/// Only show is set here. The other nullable values stay null and are left out of the JSON
		/// for the client side to default.
		/// </summary>
		public FlotLines()
		{
			show = false;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? show { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? lineWidth { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? fill { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object fillColor { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? zero { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? steps { get; set; }
	}

	public class FlotPoints
	{
		public FlotPoints()
		{
			show = false;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? show { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? lineWidth { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? fill { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object fillColor { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? zero { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? radius { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string symbol { get; set; }
	}

	public class FlotBars
	{
		public FlotBars()
		{
			show = false;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? show { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? lineWidth { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? fill { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object fillColor { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? barWidth { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string align { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? horizontal { get; set; }
	}

	public class FlotPie
	{
		/// <summary>
		/// label is set to a bare object, which Newtonsoft.Json writes as an empty {}. The label
		/// key is therefore present unless it is replaced or set to null.
		/// </summary>
		public FlotPie()
		{
			show = false;
			label = new object();
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? show { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? radius { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? innerRadius { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object stroke { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object highlight { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object label { get; set; }
	}

	// flot-pyramid
	public class FlotPyramid
	{
		/// <summary>
		/// The pyramid starts hidden in "pyramid" mode with an empty label object. active stays
		/// null and is omitted.
		/// </summary>
		public FlotPyramid()
		{
			show = false;
			mode = "pyramid";
			label = new object();
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? show { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? active { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string mode { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object label { get; set; }
	}

	public class FlotLegend
	{
		/// <summary>
		/// The legend starts hidden, and its formatting values stay null and are omitted until they
		/// are set.
		/// </summary>
		public FlotLegend()
		{
			show = false;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? show { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string labelFormatter { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string labelBoxBorderColor { get; set; }

		/// <summary>
		/// noColumns is int?, so an unset value is dropped instead of being written as 0.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public int? noColumns { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string position { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? margin { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string backgroundColor { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public double? backgroundOpacity { get; set; }
	}

	public class FlotGrid
	{
		/// <summary>
		/// The grid starts visible, clickable, hoverable and auto-highlighting. color and
		/// backgroundColor are left out until they are set.
		/// </summary>
		public FlotGrid()
		{
			show = true;
			clickable = true;
			hoverable = true;
			autoHighlight = true;
		}
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? show { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string color { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public object backgroundColor { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? clickable { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? hoverable { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? autoHighlight { get; set; }
	}
}
