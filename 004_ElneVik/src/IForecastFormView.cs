/*
 * Shows linked opportunities as a DataTable, toggles loading, and returns or accepts edited rows.
 */
using System.Data;

namespace ElneVik
{
    public interface IForecastFormView
    {
        void SetOpportunityData(DataTable linkedOpportunities);
        void SetLoading(bool loading);
        DataTable GetOpportunityChanges();
        void AcceptOpportunityChanges();
    }
}
