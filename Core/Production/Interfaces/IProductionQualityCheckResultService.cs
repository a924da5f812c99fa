/*
 * Service contract for production quality check results as models. It covers the results of a
 * ProductionOrder for a check type given by name, their detail lists, date-range reports, and a
 * save with the acting user.
 */
using System;
using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IProductionQualityCheckResultService
    {
        ObservableCollection<ProductionQualityCheckResult> GetProductionQualityCheckResultByProductionOrder(ProductionOrder productionOrder, string qualityCheckType);
        /// <summary>
        /// Problems come back through the ref string err rather than a return value, and ref
        /// requires the caller to assign the variable before the call.
        /// </summary>
        void SaveProductionQualityCheckResult(ProductionQualityCheckResult productionQualityCheckResult, ILoginUser loginUser, ref string err);
        ObservableCollection<ProductionQualityCheckResultDetails> GetProductionQualityCheckResultDetailsList(int productionQualityCheckResultID, ObservableCollection<QualityValue> qualityValues);
        ObservableCollection<ProductionQualityResult> GetProductionQualityResultByDates(DateTime fromDate, DateTime toDate);
        ObservableCollection<ProductionQualityResultDetails> GetProductionQualityResultDetailsByDates(DateTime fromDate, DateTime toDate);
    }
}
