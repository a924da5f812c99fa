/*
 * Reads and writes quality check points through the injected data-access object, and turns each
 * returned DataRow into a QualityCheckPoint with the static mapper. The mapper finds the result
 * type and value type by ID in the two lists given to the constructor. Single reads, the paged
 * search and the plain paged listing all map rows this way, while inserts and updates send the
 * chosen IDs back out. Deleting several points runs inside one TransactionScope.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Transactions;

namespace BELTATRO.Module.Production.Services
{
    /// <summary>
    /// Quality check points. The result type and the value type are resolved from the shared lists,
    /// so they are the instances the check-point dialog offers. A point without value type
    /// (InputNumeric) is stored with value type 0.
    /// </summary>
    public class QualityCheckPointService : IQualityCheckPointService
    {
        private IQualityCheckPointDAL _qualityCheckPointDAL;
        /// <summary>
        /// The constructor stores references to these lists, not copies, so entries added to them
        /// later are found by later mappings.
        /// </summary>
        private QualityResultTypeCodes _qualityResultTypeCodes;
        private QualityValueTypes _qualityValueTypes;

        public QualityCheckPointService(IQualityCheckPointDAL qualityCheckPointDAL, QualityResultTypeCodes qualityResultTypeCodes, QualityValueTypes qualityValueTypes)
        {
            _qualityCheckPointDAL = qualityCheckPointDAL;
            _qualityResultTypeCodes = qualityResultTypeCodes;
            _qualityValueTypes = qualityValueTypes;
        }

        /// <summary>Maps a quality_check_point row.</summary>
        public static QualityCheckPoint ToQualityCheckPoint(DataRow dr, QualityResultTypeCodes qualityResultTypeCodes, QualityValueTypes qualityValueTypes)
        {
            // FirstOrDefault yields null when no entry has the row's ID, so a point stored with
            // value type 0 maps to a null QualityValueType unless the list holds an entry with ID
            // 0. The nullable tolerance columns map NULL to null.
            return new QualityCheckPoint
            {
                QualityCheckPointID = dr.Field<int>("quality_check_point_id"),
                QualityCheckPointName = dr.Field<string>("quality_check_point_name"),
                QualityCheckPointInstruction = dr.Field<string>("quality_check_point_instruction"),
                QualityResultType = qualityResultTypeCodes.ListOfCodes.FirstOrDefault(c => c.CodeID == dr.Field<int>("quality_result_type_id")),
                QualityValueType = qualityValueTypes.ListOfQualityValueTypes.FirstOrDefault(t => t.QualityValueTypeID == dr.Field<int>("quality_value_type_id")),
                ToleranceMin = dr.Field<double?>("tolerance_min"),
                ToleranceMax = dr.Field<double?>("tolerance_max"),
                DeletedFlag = dr.Field<bool>("deleted_flag")
            };
        }

        public QualityCheckPoint GetQualityCheckPointByID(int qualityCheckPointID)
        {
            DataTable tbl = _qualityCheckPointDAL.GetQualityCheckPointByID(qualityCheckPointID);
            // Only the first row is mapped, and an empty table gives null instead of an exception.
            return tbl.Rows.Count == 0 ? null : ToQualityCheckPoint(tbl.Rows[0], _qualityResultTypeCodes, _qualityValueTypes);
        }

        public int InsertQualityCheckPoint(QualityCheckPoint qualityCheckPoint, ILoginUser loginUser)
        {
            // The new ID is only returned and is not written onto the passed entity, so the caller
            // has to take it from the result.
            return _qualityCheckPointDAL.InsertQualityCheckPoint(qualityCheckPoint.QualityCheckPointName, qualityCheckPoint.QualityCheckPointInstruction,
                qualityCheckPoint.QualityResultType.CodeID, qualityCheckPoint.QualityValueType?.QualityValueTypeID ?? 0,
                qualityCheckPoint.ToleranceMin, qualityCheckPoint.ToleranceMax, loginUser.AppUserID);
        }

        public void UpdateQualityCheckPoint(QualityCheckPoint qualityCheckPoint, ILoginUser loginUser)
        {
            _qualityCheckPointDAL.UpdateQualityCheckPoint(qualityCheckPoint.QualityCheckPointID, qualityCheckPoint.QualityCheckPointName,
                qualityCheckPoint.QualityCheckPointInstruction, qualityCheckPoint.QualityResultType.CodeID, qualityCheckPoint.QualityValueType?.QualityValueTypeID ?? 0,
                qualityCheckPoint.ToleranceMin, qualityCheckPoint.ToleranceMax, loginUser.AppUserID);
            // The dialog keeps the saved entity; cleared, its Cancel no longer sees pending changes.
            qualityCheckPoint.Action = ListAction.None;
        }

        public void DeleteQualityCheckPoint(ObservableCollection<QualityCheckPoint> qualityCheckPoints, ILoginUser loginUser)
        {
            // Every delete runs inside this one scope.
            using (TransactionScope ts = new TransactionScope())
            {
                foreach (QualityCheckPoint qualityCheckPoint in qualityCheckPoints)
                    _qualityCheckPointDAL.DeleteQualityCheckPoint(qualityCheckPoint.QualityCheckPointID, loginUser.AppUserID);
                // Complete is reached only after each delete has returned. An exception skips it,
                // and disposing the scope then rolls back the enlisted work. An empty collection
                // performs no delete.
                ts.Complete();
            }
        }

        public ObservableCollection<QualityCheckPoint> GetQualityCheckPointsBySearchText(uint pageNumber, uint pageRowCount, string searchText, ref uint numberOfTotalRows, ref uint numberOfFilteredRows)
        {
            ObservableCollection<QualityCheckPoint> list = new ObservableCollection<QualityCheckPoint>();
            // Table 0 holds the page of rows and table 1 a single row with both counts. Both are
            // read by position, so the data layer must return the tables in this order.
            DataSet ds = _qualityCheckPointDAL.GetQualityCheckPoints(pageNumber, pageRowCount, searchText);
            foreach (DataRow dr in ds.Tables[0].Rows)
                list.Add(ToQualityCheckPoint(dr, _qualityResultTypeCodes, _qualityValueTypes));
            // The counts come back as int and are cast to uint. They are written even when the
            // page is empty.
            numberOfTotalRows = (uint)ds.Tables[1].Rows[0].Field<int>("total_row_count");
            numberOfFilteredRows = (uint)ds.Tables[1].Rows[0].Field<int>("filtered_row_count");
            return list;
        }

        public ObservableCollection<QualityCheckPoint> GetQualityCheckPointsByFilter(uint pageNumber, uint pageRowCount, ref uint numberOfTotalRows, ref uint numberOfFilteredRows)
        {
            // The search text is passed on as null, so the counts and rows come from the same
            // query as a search.
            return GetQualityCheckPointsBySearchText(pageNumber, pageRowCount, null, ref numberOfTotalRows, ref numberOfFilteredRows);
        }
    }
}
