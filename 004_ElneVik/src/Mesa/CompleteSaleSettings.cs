/*
 * Holds the labels passed to a sale-completion prompt and the outcome properties read back from it
 * after the prompt.
 */
namespace Mesa
{
    public class CompleteSaleSettings
    {
        // required parameters
        public string SaleTypeName { get; set; }
        public string ForecastName { get; set; }
        public string StatusFieldName { get; set; }
        public bool ShowRemoveFromForecasts { get; set; }

        // output parameters
        public string Results { get; set; }
        public string Status { get; set; }
        public bool SetInactive { get; set; }
        public bool RemoveFromAllForecasts { get; set; }

        /// <summary>
        /// The constructor sets three name defaults; ShowRemoveFromForecasts and every output
        /// property stay null or false until set.
        /// </summary>
        public CompleteSaleSettings()
        {
            this.StatusFieldName = "Status";
            this.SaleTypeName = "Opportunity";
            this.ForecastName = "Forecasts";
        }
    }
}
