/*
 * Translates a request manager and a filter string into report information.
 */
using System;
using MesaUtilities;
namespace Domain.Abstract {
    public interface ILegacyReportAdapter {
        #region Public
        ReportInfo TranslateToReport(ICBRequestManager requestManager, String filters);
        #endregion
    }
}
