/*
 * Object-level counterpart of IConformityDAL. Conformities for a sales production come back inside
 * a SalesProduction, and insertion takes that whole SalesProduction. Deletion takes a collection
 * of Conformity objects and no login user.
 */
using System;
using System.Collections.ObjectModel;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IConformityService
    {
        SalesProduction GetConformities(int salesProductionID);
        void InsertConformity(SalesProduction salesProduction, ILoginUser loginUser);
        void DeleteConformity(ObservableCollection<Conformity> conformities);
        /// <summary>
        /// Takes the same filters, sort flags and ref row counts as
        /// IConformityDAL.GetConformityRecord, but returns the page as Conformity objects.
        /// </summary>
        ObservableCollection<Conformity> GetConformityRecord(uint pageNumber, uint pageRowCount, DateTime fromConformityDate, DateTime toConformityDate, string salesOrderNumber
          , Code occurrenceType, Customer customer, Product product, CodeType defectiveType, Code defectiveReason, Code disposalRecord, string workerName
          , bool? sortConformityDate, bool? sortOccurrenceType, bool? sortCustomer, bool? sortProductName, bool? sortProductNumber
          , bool? sortDefectiveType, bool? sortDefectiveReason, bool? sortDisposalRecord, ref uint numberOfTotalRows, ref uint numberOfFilteredRows);
    }
}
