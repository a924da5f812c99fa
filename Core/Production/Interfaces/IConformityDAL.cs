/*
 * Declares the conformity data calls. It reads a sales production's conformities as a DataSet,
 * inserts and updates a Conformity with the login user, and deletes by id. It also runs a paged,
 * filtered and sortable search.
 */
using System;
using System.Data;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IConformityDAL
    {
        DataSet GetConformities(int salesProductionID);
        void InsertConformity(Conformity conformity, ILoginUser loginUser);
        void UpdateConformity(Conformity conformity, ILoginUser loginUser);
        void DeleteConformity(int conformityID);
        /// <summary>
        /// Filters arrive as model objects plus a worker name, with one nullable sort flag per
        /// sortable column. Total and filtered row counts come back through the ref parameters.
        /// </summary>
        DataSet GetConformityRecord(uint pageNumber, uint pageRowCount, DateTime fromConformityDate, DateTime toConformityDate, string salesOrderNumber,
            Code occurrenceType, Customer customer, Product product, CodeType defectiveType, Code defectiveReason, Code disposalRecord, string workerName,
            bool? sortConformityDate, bool? sortOccurrenceType, bool? sortCustomer, bool? sortProductName, bool? sortProductNumber,
            bool? sortDefectiveType, bool? sortDefectiveReason, bool? sortDisposalRecord, ref uint numberOfTotalRows, ref uint numberOfFilteredRows);
    }
}
