/*
 * Loads and saves quality values with their per-culture translations, and also the quality value
 * types. A value's type and a translation's culture are found by ID in shared lists given to the
 * constructor. AddQualityValueType appends a newly stored type to the shared type list, so later
 * mappings here resolve it. Adding or updating a value writes the value row and then its
 * translations inside one TransactionScope. SaveTranslations then resets the translations' Action
 * flags, so saving the same list again does not repeat the writes.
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
    /// Quality values with their translations, and the quality value types. The types come from
    /// the shared QualityValueTypes list, which a new type joins so every screen sees it.
    /// </summary>
    public class QualityValueService : IQualityValueService
    {
        private IQualityValueDAL _qualityValueDAL;
        /// <summary>
        /// Held by reference: the mapper, AddQualityValueType and GetQualityValueTypes all work on
        /// this one shared list.
        /// </summary>
        private QualityValueTypes _qualityValueTypes;
        private CultureCodes _cultureCodes;

        public QualityValueService(IQualityValueDAL qualityValueDAL, QualityValueTypes qualityValueTypes, CultureCodes cultureCodes)
        {
            _qualityValueDAL = qualityValueDAL;
            _qualityValueTypes = qualityValueTypes;
            _cultureCodes = cultureCodes;
        }

        /// <summary>Maps a quality_value row; the type is taken from the shared list.</summary>
        public static QualityValue ToQualityValue(DataRow dr, QualityValueTypes qualityValueTypes)
        {
            // A type ID that is missing from the shared list leaves QualityValueType null.
            return new QualityValue
            {
                QualityValueID = dr.Field<int>("quality_value_id"),
                QualityValueName = dr.Field<string>("quality_value_name"),
                QualityValueType = qualityValueTypes.ListOfQualityValueTypes.FirstOrDefault(t => t.QualityValueTypeID == dr.Field<int>("quality_value_type_id")),
                IsPassed = dr.Field<bool>("is_passed")
            };
        }

        /// <summary>
        /// Returns the new ID, or 0 when a type of the same name or the same (non-empty)
        /// description exists; then nothing is stored.
        /// </summary>
        public int AddQualityValueType(QualityValueType qualityValueType, ILoginUser loginUser)
        {
            // The description column is NOT NULL, and the duplicate check of the dialog calls
            // Equals on the description of every listed type.
            if (qualityValueType.QualityValueTypeDescription == null)
                qualityValueType.QualityValueTypeDescription = "";
            // A returned 0 means the duplicate case. The type then keeps its old ID and stays out
            // of the shared list.
            int id = _qualityValueDAL.InsertQualityValueType(qualityValueType.QualityValueTypeName, qualityValueType.QualityValueTypeDescription, loginUser.AppUserID);
            if (id != 0)
            {
                qualityValueType.QualityValueTypeID = id;
                // The entity itself is added, so the dialog's list and the shared list hold the
                // same instance.
                _qualityValueTypes.ListOfQualityValueTypes.Add(qualityValueType);
            }
            return id;
        }

        public QualityValue GetQualityValueByID(int qualityValueID)
        {
            // Table 0 holds the value row and table 1 its translation rows.
            DataSet ds = _qualityValueDAL.GetQualityValueByID(qualityValueID);
            if (ds.Tables[0].Rows.Count == 0)
                return null;
            QualityValue qualityValue = ToQualityValue(ds.Tables[0].Rows[0], _qualityValueTypes);
            foreach (DataRow dr in ds.Tables[1].Rows)
            {
                // culture_id is read as int?, so a NULL culture matches no code and leaves Culture
                // null.
                qualityValue.QualityValueTranslationList.Add(new QualityValueTranslation
                {
                    QualityValueTranslationID = dr.Field<int>("quality_value_translation_id"),
                    Culture = _cultureCodes.ListOfCodes.FirstOrDefault(c => c.CodeID == dr.Field<int?>("culture_id")),
                    Translation = dr.Field<string>("translation")
                });
            }
            return qualityValue;
        }

        public int AddQualityValue(QualityValue qualityValue, ILoginUser loginUser)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                // The new ID is written onto the entity before SaveTranslations runs, because
                // inserted translations use it as their parent ID.
                qualityValue.QualityValueID = _qualityValueDAL.InsertQualityValue(qualityValue.QualityValueType.QualityValueTypeID,
                    qualityValue.QualityValueName, qualityValue.IsPassed, loginUser.AppUserID);
                SaveTranslations(qualityValue);
                // If anything throws before this line, the scope is disposed without Complete and
                // the enlisted writes roll back.
                ts.Complete();
            }
            return qualityValue.QualityValueID;
        }

        public void UpdateQualityValue(QualityValue qualityValue, ILoginUser loginUser)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                _qualityValueDAL.UpdateQualityValue(qualityValue.QualityValueID, qualityValue.QualityValueType.QualityValueTypeID,
                    qualityValue.QualityValueName, qualityValue.IsPassed, loginUser.AppUserID);
                SaveTranslations(qualityValue);
                ts.Complete();
            }
            // This runs only after the scope has committed. If the update throws, Action keeps its
            // old value.
            qualityValue.Action = ListAction.None;
        }

        /// <summary>Writes the translations by their Action; then deleted rows leave the list and the rest are None.</summary>
        private void SaveTranslations(QualityValue qualityValue)
        {
            // Rows whose Action is None are skipped. Inserted rows get their new ID back, so a
            // later Update or Delete of them targets the stored row.
            foreach (QualityValueTranslation t in qualityValue.QualityValueTranslationList)
            {
                if (t.Action == ListAction.Insert)
                    t.QualityValueTranslationID = _qualityValueDAL.InsertQualityValueTranslation(qualityValue.QualityValueID, t.Culture?.CodeID, t.Translation);
                else if (t.Action == ListAction.Update)
                    _qualityValueDAL.UpdateQualityValueTranslation(t.QualityValueTranslationID, t.Culture?.CodeID, t.Translation);
                else if (t.Action == ListAction.Delete)
                    _qualityValueDAL.DeleteQualityValueTranslation(t.QualityValueTranslationID);
            }
            // The loop walks backwards so that RemoveAt does not shift indices still to visit. For
            // example, with three rows and row 1 marked Delete, i=2 is reset, i=1 is removed and
            // i=0 is reset.
            for (int i = qualityValue.QualityValueTranslationList.Count - 1; i >= 0; i--)
            {
                if (qualityValue.QualityValueTranslationList[i].Action == ListAction.Delete)
                    qualityValue.QualityValueTranslationList.RemoveAt(i);
                else
                    qualityValue.QualityValueTranslationList[i].Action = ListAction.None;
            }
        }

        public void DeleteQualityValue(QualityValue qualityValue, ILoginUser loginUser)
        {
            // Only the value's ID and the user are sent. Its translations are left to the data
            // layer.
            _qualityValueDAL.DeleteQualityValue(qualityValue.QualityValueID, loginUser.AppUserID);
        }

        public ObservableCollection<QualityValueType> GetQualityValueTypes()
        {
            // A new collection is built from the shared list. Adding to it or removing from it
            // leaves the shared list unchanged, but the type objects are the same instances.
            return new ObservableCollection<QualityValueType>(_qualityValueTypes.ListOfQualityValueTypes);
        }

        public ObservableCollection<QualityValue> GetQualityValues(QualityValueType qualityValueType, string searchText, bool chkDelete)
        {
            ObservableCollection<QualityValue> list = new ObservableCollection<QualityValue>();
            // The type is passed by its ID, while searchText and chkDelete go to the data layer
            // unchanged. Each row is mapped against the shared type list.
            foreach (DataRow dr in _qualityValueDAL.GetQualityValues(qualityValueType.QualityValueTypeID, searchText, chkDelete).Rows)
                list.Add(ToQualityValue(dr, _qualityValueTypes));
            return list;
        }
    }
}
