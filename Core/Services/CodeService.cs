/*
 * Reads codes, code types, quality value types and organizational units from ICodeDAL results into
 * models, and writes codes with their translations back. ToCodeType is the shared row-to-CodeType
 * step. FillCodes serves both GetAllCodes and GetCodes, reading a two-table result in which types
 * must be loaded before codes. AddCode and UpdateCode each write the code row and then
 * SaveTranslations inside one TransactionScope, and Complete is reached only after every write
 * returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Transactions;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Services
{
    /// <summary>Builds codes, code types, quality value types and organizational units from the ICodeDAL rows.</summary>
    public class CodeService : ICodeService
    {
        private readonly ICodeDAL _codeDAL;

        public CodeService(ICodeDAL codeDAL)
        {
            _codeDAL = codeDAL;
        }

        /// <summary>
        /// Returns null for a row whose ID column is null, so an optional link such as a sub code
        /// type comes back null instead of Field&lt;int&gt; throwing. The name column is read only
        /// when an ID is present.
        /// </summary>
        private static CodeType ToCodeType(DataRow dr, string idColumn, string nameColumn)
        {
            if (dr.Field<int?>(idColumn) == null)
                return null;
            return new CodeType { CodeTypeID = dr.Field<int>(idColumn), CodeTypeName = dr.Field<string>(nameColumn) };
        }

        public CodeType GetCodeTypeByName(string codeTypeName)
        {
            // Takes the first row and ignores any others. Returns null when the table is empty or
            // that row's ID is null.
            foreach (DataRow dr in _codeDAL.GetCodeTypeByName(codeTypeName).Rows)
                return ToCodeType(dr, "code_type_id", "code_type_name");
            return null;
        }

        /// <summary>
        /// Adds one entry per row. A row with a null code_type_id adds a null entry to the
        /// collection.
        /// </summary>
        public ObservableCollection<CodeType> GetSubCodeTypes(int codeTypeID)
        {
            ObservableCollection<CodeType> codeTypes = new ObservableCollection<CodeType>();
            foreach (DataRow dr in _codeDAL.GetSubCodeTypes(codeTypeID).Rows)
                codeTypes.Add(ToCodeType(dr, "code_type_id", "code_type_name"));
            return codeTypes;
        }

        /// <summary>
        /// Fills the caller's collections in place and passes null as the search text. Items
        /// already in them are kept, and new ones are appended after them.
        /// </summary>
        public void GetAllCodes(string codeTypeName, ObservableCollection<CodeType> codeTypes, ObservableCollection<Code> codes)
        {
            FillCodes(codeTypeName, null, codeTypes, codes);
        }

        /// <summary>
        /// Uses a throwaway code type collection, so codes still share sub code type objects found
        /// in table 0, but only the codes reach the caller.
        /// </summary>
        public ObservableCollection<Code> GetCodes(string codeTypeName, string searchText)
        {
            ObservableCollection<Code> codes = new ObservableCollection<Code>();
            FillCodes(codeTypeName, searchText, new ObservableCollection<CodeType>(), codes);
            return codes;
        }

        private void FillCodes(string codeTypeName, string searchText, ObservableCollection<CodeType> codeTypes, ObservableCollection<Code> codes)
        {
            // Table 0 is read first because the code loop below looks up each sub code type among
            // the types added here, together with any already in the collection.
            DataSet ds = _codeDAL.GetCodes(codeTypeName, searchText);
            foreach (DataRow dr in ds.Tables[0].Rows)
                codeTypes.Add(ToCodeType(dr, "code_type_id", "code_type_name"));
            // For a code row with sub_code_type_id 7, a type with ID 7 already in codeTypes is
            // reused as the same object. With no match, a new CodeType is built from the row's sub
            // columns. A null sub_code_type_id matches nothing and gives null.
            foreach (DataRow dr in ds.Tables[1].Rows)
            {
                // A sub code type of the category itself is shared with ListOfCodeTypes; another
                // category's (DefectiveReason codes under DefectiveType) is built from the row.
                codes.Add(new Code
                {
                    CodeID = dr.Field<int>("code_id"),
                    CodeName = dr.Field<string>("code_name"),
                    SubCodeType = codeTypes.FirstOrDefault(t => t.CodeTypeID == dr.Field<int?>("sub_code_type_id"))
                        ?? ToCodeType(dr, "sub_code_type_id", "sub_code_type_name")
                });
            }
        }

        public Code GetCodeByID(int codeID)
        {
            DataSet ds = _codeDAL.GetCodeByID(codeID);
            // Expects the code to exist: Rows[0] throws when table 0 is empty, unlike the lookups
            // above that return null.
            DataRow dr = ds.Tables[0].Rows[0];
            Code code = new Code
            {
                CodeID = dr.Field<int>("code_id"),
                CodeName = dr.Field<string>("code_name"),
                CodeType = ToCodeType(dr, "code_type_id", "code_type_name"),
                SubCodeType = ToCodeType(dr, "sub_code_type_id", "sub_code_type_name")
            };
            // Table 1 holds the code's translations, each appended to the code's
            // CodeTranslationList.
            foreach (DataRow tr in ds.Tables[1].Rows)
            {
                code.CodeTranslationList.Add(new CodeTranslation
                {
                    CodeTranslationID = tr.Field<int>("code_translation_id"),
                    Culture = tr.Field<string>("culture"),
                    Translation = tr.Field<string>("translation")
                });
            }
            return code;
        }

        public int AddCode(Code code, ILoginUser loginUser)
        {
            // Disposing the scope without Complete rolls it back, so an exception from the insert
            // or any translation call discards the writes enlisted in this scope.
            using (TransactionScope ts = new TransactionScope())
            {
                // Needs code.CodeType set. The new ID must be stored before SaveTranslations runs,
                // because translation inserts use code.CodeID.
                code.CodeID = _codeDAL.InsertCode(code.CodeType.CodeTypeID, code.SubCodeTypeID, code.CodeName, loginUser.AppUserID);
                SaveTranslations(code);
                ts.Complete();
            }
            return code.CodeID;
        }

        /// <summary>
        /// Unlike AddCode, this passes no code type, so only the sub code type, the name and the
        /// translations are sent to the DAL.
        /// </summary>
        public void UpdateCode(Code code, ILoginUser loginUser)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                _codeDAL.UpdateCode(code.CodeID, code.SubCodeTypeID, code.CodeName, loginUser.AppUserID);
                SaveTranslations(code);
                ts.Complete();
            }
        }

        /// <summary>
        /// Deletes first, so a culture removed and added again does not hit the unique key of
        /// (code_id, culture); then updates and inserts. Afterwards deleted rows leave the list and
        /// the rest are None, as is the code.
        /// </summary>
        private void SaveTranslations(Code code)
        {
            // The list is copied first because the last loop removes items from
            // code.CodeTranslationList, which must not change while it is being enumerated.
            List<CodeTranslation> list = code.CodeTranslationList.ToList();
            foreach (CodeTranslation t in list.Where(t => t.Action == ListAction.Delete))
                _codeDAL.DeleteCodeTranslation(t.CodeTranslationID);
            foreach (CodeTranslation t in list.Where(t => t.Action == ListAction.Update))
                _codeDAL.UpdateCodeTranslation(t.CodeTranslationID, t.Culture, t.Translation);
            // Each inserted translation gets its new ID back, so a later Update or Delete on it
            // carries a real key.
            foreach (CodeTranslation t in list.Where(t => t.Action == ListAction.Insert))
                t.CodeTranslationID = _codeDAL.InsertCodeTranslation(code.CodeID, t.Culture, t.Translation);
            // For example, entries marked Delete, Update and Insert leave two entries, both None,
            // and the inserted one now holds its new ID.
            foreach (CodeTranslation t in list)
            {
                if (t.Action == ListAction.Delete)
                    code.CodeTranslationList.Remove(t);
                else
                    t.Action = ListAction.None;
            }
            code.Action = ListAction.None;
        }

        /// <summary>
        /// Sends only the ID and the user, with no transaction. The code's translations are not
        /// touched here.
        /// </summary>
        public void DeleteCode(Code code, ILoginUser loginUser)
        {
            _codeDAL.DeleteCode(code.CodeID, loginUser.AppUserID);
        }

        /// <summary>
        /// Builds one QualityValueType per row. A null description column gives a null description.
        /// </summary>
        public ObservableCollection<QualityValueType> GetQualityValueTypes()
        {
            ObservableCollection<QualityValueType> list = new ObservableCollection<QualityValueType>();
            foreach (DataRow dr in _codeDAL.GetQualityValueTypes().Rows)
            {
                list.Add(new QualityValueType
                {
                    QualityValueTypeID = dr.Field<int>("quality_value_type_id"),
                    QualityValueTypeName = dr.Field<string>("quality_value_type_name"),
                    QualityValueTypeDescription = dr.Field<string>("quality_value_type_description")
                });
            }
            return list;
        }

        public ObservableCollection<OrganizationalUnit> GetOrganizationalUnits()
        {
            ObservableCollection<OrganizationalUnit> list = new ObservableCollection<OrganizationalUnit>();
            foreach (DataRow dr in _codeDAL.GetOrganizationalUnits().Rows)
            {
                // Only the ID is read from each row, so the other OrganizationalUnit properties
                // keep their defaults.
                list.Add(new OrganizationalUnit { OrganizationalUnitID = dr.Field<int>("organizational_unit_id") });
            }
            return list;
        }
    }
}
