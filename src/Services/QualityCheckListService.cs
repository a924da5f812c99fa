/*
 * Reads and writes quality check lists together with their assigned check points. A read maps the
 * row of table 0 to the list and the rows of table 1 to points through QualityCheckPointService's
 * mapper, using the result-type and value-type code lists held here. Add and update run the list
 * write and the point writes in one TransactionScope. SavePoints then brings the in-memory points
 * in line with what was written: inserted points become unchanged and deleted ones leave the
 * collection. Paged reads return their counts from table 1.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System.Collections.ObjectModel;
using System.Data;
using System.Transactions;

namespace BELTATRO.Module.Production.Services
{
    /// <summary>
    /// Quality check lists and the check points assigned to them (table quality_check_list_point).
    /// Points are resolved as QualityCheckPointService maps them.
    /// </summary>
    public class QualityCheckListService : IQualityCheckListService
    {
        private IQualityCheckListDAL _qualityCheckListDAL;
        private QualityResultTypeCodes _qualityResultTypeCodes;
        private QualityValueTypes _qualityValueTypes;

        public QualityCheckListService(IQualityCheckListDAL qualityCheckListDAL, QualityResultTypeCodes qualityResultTypeCodes, QualityValueTypes qualityValueTypes)
        {
            _qualityCheckListDAL = qualityCheckListDAL;
            _qualityResultTypeCodes = qualityResultTypeCodes;
            _qualityValueTypes = qualityValueTypes;
        }

        /// <summary>
        /// Shared by the single read and both list reads; deleted_flag is read as a non-null bool,
        /// so DBNull there throws.
        /// </summary>
        private static QualityCheckList ToQualityCheckList(DataRow dr)
        {
            return new QualityCheckList
            {
                QualityCheckListID = dr.Field<int>("quality_check_list_id"),
                QualityCheckListName = dr.Field<string>("quality_check_list_name"),
                QualityCheckListDescription = dr.Field<string>("quality_check_list_description"),
                DeletedFlag = dr.Field<bool>("deleted_flag")
            };
        }

        /// <summary>The list with its points (not deleted, by name), all with Action None; null when there is no such list.</summary>
        public QualityCheckList GetQualityCheckListByID(int qualityCheckListID)
        {
            DataSet ds = _qualityCheckListDAL.GetQualityCheckListByID(qualityCheckListID);
            // No row in table 0 means no list with that ID, so the points table is not read.
            if (ds.Tables[0].Rows.Count == 0)
                return null;
            QualityCheckList qualityCheckList = ToQualityCheckList(ds.Tables[0].Rows[0]);
            // Points come from table 1 in the DAL's order and are mapped by
            // QualityCheckPointService's static mapper with this service's code lists.
            foreach (DataRow dr in ds.Tables[1].Rows)
                qualityCheckList.QualityCheckPoints.Add(QualityCheckPointService.ToQualityCheckPoint(dr, _qualityResultTypeCodes, _qualityValueTypes));
            return qualityCheckList;
        }

        /// <summary>The values of the value types that the list's points use.</summary>
        public ObservableCollection<QualityValue> GetQualityValues(int qualityCheckListID)
        {
            ObservableCollection<QualityValue> list = new ObservableCollection<QualityValue>();
            foreach (DataRow dr in _qualityCheckListDAL.GetQualityValues(qualityCheckListID).Rows)
                list.Add(QualityValueService.ToQualityValue(dr, _qualityValueTypes));
            return list;
        }

        public int AddQualityCheckList(QualityCheckList qualityCheckList, ILoginUser loginUser)
        {
            // If anything inside throws before Complete, disposing the scope rolls back the list
            // insert and any point rows together.
            using (TransactionScope ts = new TransactionScope())
            {
                // The new ID is stored on the object before SavePoints, which uses it as the key
                // of every point row.
                qualityCheckList.QualityCheckListID = _qualityCheckListDAL.InsertQualityCheckList(qualityCheckList.QualityCheckListName,
                    qualityCheckList.QualityCheckListDescription, loginUser.AppUserID);
                SavePoints(qualityCheckList);
                ts.Complete();
            }
            return qualityCheckList.QualityCheckListID;
        }

        /// <summary>Writes the list (always: the details pane never marks it) and its points by their Action.</summary>
        public void UpdateQualityCheckList(QualityCheckList qualityCheckList, ILoginUser loginUser)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                _qualityCheckListDAL.UpdateQualityCheckList(qualityCheckList.QualityCheckListID, qualityCheckList.QualityCheckListName,
                    qualityCheckList.QualityCheckListDescription, loginUser.AppUserID);
                SavePoints(qualityCheckList);
                ts.Complete();
            }
        }

        /// <summary>Insert adds the point to the list, Delete removes it; then deleted points leave the list and inserted ones are None.</summary>
        private void SavePoints(QualityCheckList qualityCheckList)
        {
            // This first pass only writes to the database: points whose Action is neither Insert
            // nor Delete cause no DB call.
            foreach (QualityCheckPoint p in qualityCheckList.QualityCheckPoints)
            {
                if (p.Action == ListAction.Insert)
                    _qualityCheckListDAL.InsertQualityCheckListPoint(qualityCheckList.QualityCheckListID, p.QualityCheckPointID);
                else if (p.Action == ListAction.Delete)
                    _qualityCheckListDAL.DeleteQualityCheckListPoint(qualityCheckList.QualityCheckListID, p.QualityCheckPointID);
            }
            // Removing inside the foreach above would invalidate its enumerator, so the collection
            // is changed in a second pass. That pass runs backwards by index so a removal does not
            // shift the items still to visit. Example: [A Insert, B Delete, C None] writes insert
            // A and delete B, then i=2 leaves C, i=1 removes B and i=0 sets A to None, leaving [A
            // None, C None].
            for (int i = qualityCheckList.QualityCheckPoints.Count - 1; i >= 0; i--)
            {
                if (qualityCheckList.QualityCheckPoints[i].Action == ListAction.Insert)
                    qualityCheckList.QualityCheckPoints[i].Action = ListAction.None;
                else if (qualityCheckList.QualityCheckPoints[i].Action == ListAction.Delete)
                    qualityCheckList.QualityCheckPoints.RemoveAt(i);
            }
        }

        public void DeleteQualityCheckList(int qualityCheckListID)
        {
            // Unlike add and update, no login user is passed to the DAL here.
            _qualityCheckListDAL.DeleteQualityCheckList(qualityCheckListID);
        }

        public ObservableCollection<QualityCheckList> GetQualityCheckLists(string searchText, bool chkDelete)
        {
            ObservableCollection<QualityCheckList> list = new ObservableCollection<QualityCheckList>();
            // searchText and chkDelete go to the DAL unchanged; the lists are mapped without their
            // points.
            foreach (DataRow dr in _qualityCheckListDAL.GetQualityCheckLists(searchText, chkDelete).Rows)
                list.Add(ToQualityCheckList(dr));
            return list;
        }

        public ObservableCollection<QualityCheckList> GetQualityCheckListsByPageAndSearchText(uint pageNumber, uint pageRowCount, string searchText, ref uint numberOfTotalRows, ref uint numberOfFilteredRows)
        {
            ObservableCollection<QualityCheckList> list = new ObservableCollection<QualityCheckList>();
            DataSet ds = _qualityCheckListDAL.GetQualityCheckListsByPage(pageNumber, pageRowCount, searchText);
            foreach (DataRow dr in ds.Tables[0].Rows)
                list.Add(ToQualityCheckList(dr));
            // The counts are ref parameters but are overwritten from the first row of table 1 on
            // every call; an empty counts table makes Rows[0] throw.
            numberOfTotalRows = (uint)ds.Tables[1].Rows[0].Field<int>("total_row_count");
            numberOfFilteredRows = (uint)ds.Tables[1].Rows[0].Field<int>("filtered_row_count");
            return list;
        }
    }
}
