/*
 * Axis and color options for the Flot charting library, serialized with Json.NET. Every axis
 * property can be null and is marked to be skipped when null. Only the options a caller sets reach
 * the chart, and the rest fall back to Flot's own defaults.
 */
using Newtonsoft.Json;

namespace Models
{
    public class FlotXAxis
    {
        /// <summary>
        /// show is a nullable bool, so leaving it unset omits it from the JSON, while false is
        /// written out.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? show { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string position { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string color { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string tickColor { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? min { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? max { get; set; }
        /// <summary>
        /// ticks is typed as object so it can carry whatever shape the chart accepts, such as a
        /// number or an array.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object ticks { get; set; }
    }

    public class FlotYAxis
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? show { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string position { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string color { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string tickColor { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? min { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public double? max { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object ticks { get; set; }

    }

    public class FlotColor
    {
        public string[] colors { get; set; }
    }

}
