/*
 * Builds manufacturing process objects from DataSets returned by the data access layer and writes
 * edits to them back through that same layer. Reads first build an in-memory list of extra
 * attributes. Each attribute or quality-attribute row is then linked to its extra attribute by ID
 * and added to its process. Process types and value types are resolved against the injected code
 * lists. Writes run inside a TransactionScope: the header row first, then each child item
 * according to its ListAction flag. Afterwards the in-memory lists are brought in line with what
 * was saved: inserted items are reset to None and deleted items are removed.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Transactions;

namespace BELTATRO.Module.Production.Services
{
    /// <summary>
    /// Stateless apart from its injected dependencies, so one instance can serve repeated reads and
    /// saves; every database access goes through _manufacturingProcessDAL.
    /// </summary>
    public class ManufacturingProcessService : IManufacturingProcessService, INotifyPropertyChanged
    {
        /// <summary>
        /// Source of every DataSet and DataTable read here and target of every insert, update and
        /// delete.
        /// </summary>
        IManufacturingProcessDAL _manufacturingProcessDAL;
        ICodeService _codeService;
        /// <summary>
        /// Its ListOfCodes is searched by CodeID to turn process_type_id values into code objects.
        /// </summary>
        ProcessTypeCodes _processTypeCodes;
        ProcessAttributeCodes _processAttributeCodes;
        /// <summary>
        /// Its ListOfCodes is searched by CodeID to turn extra_attribute_value_type_id values into
        /// code objects.
        /// </summary>
        ExtraAttributeValueTypeCodes _extraAttributeValueTypeCodes;
        ObservableCollection<CodeType> _processAttributeCodeTypes;
        public event PropertyChangedEventHandler PropertyChanged;
        public ManufacturingProcessService(
            IManufacturingProcessDAL manufacturingProcessDAL, 
            ProcessTypeCodes processTypeCodes, 
            ProcessAttributeCodes processAttributeCodes,
ExtraAttributeValueTypeCodes extraAttributeValueTypeCodes,
            ICodeService codeService
            )

        {
            // The constructor only stores the injected references; no data is loaded until a
            // method is called.
            _manufacturingProcessDAL = manufacturingProcessDAL;
            _processTypeCodes = processTypeCodes;
            _processAttributeCodes = processAttributeCodes;
            _extraAttributeValueTypeCodes = extraAttributeValueTypeCodes;
            _codeService = codeService;
        }
        /// <summary>
        /// searchText and chkDelete go to the DAL unchanged, so any filtering happens there. The
        /// returned collection holds one process per row of the first table, in row order, each
        /// with its attribute list filled from the detail table.
        /// </summary>
        public ObservableCollection<ManufacturingProcess> GetManufacturingProcesses(string searchText, bool chkDelete)
        {
            ObservableCollection<ManufacturingProcess> result = new ObservableCollection<ManufacturingProcess>();
            var extraAttributes = new ObservableCollection<ExtraAttribute>();
            DataSet dataSet = _manufacturingProcessDAL.GetManufacturingProcesses(searchText, chkDelete); // Call the method of the DAL and return DataSet that contain three tables
            // table 1: all manufacturing processes
            DataTable dataTable = dataSet.Tables[0]; 
            // A process_type_id that is null or matches no code leaves ManufacturingProcessType
            // null, because List.Find returns the default value when nothing matches.
            foreach (DataRow t in dataTable.Rows)
            {
                result.Add(new ManufacturingProcess
                {
                    ManufacturingProcessID = t.Field<int>("manufacturing_process_id"),
                    ManufacturingProcessName = t.Field<string>("manufacturing_process_name"),
                    ManufacturingProcessDescription = t.Field<string>("manufacturing_process_description"),
                    ManufacturingProcessType = _processTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == t.Field<int?>("process_type_id")),
                    Color = t.Field<string>("color"),
                    SortOrder = t.Field<int?>("sort_order"),
                    IsQualityCheckRequired = t.Field<bool>("is_quality_check_required"),
                    IsOpticalInspectionAvailable = t.Field<bool>("is_optical_inspection_available")
                });
            }
            // The master table (index 2) is read before the detail table (index 1) because detail
            // rows point at extra attributes by ID, and the lookup list must be complete before
            // they are linked.
            dataTable = dataSet.Tables[2];
            // table 3: process attribute master
            foreach (DataRow t in dataTable.Rows)
            {
                // This list read omits Translation but reads CheckBoxDefaultValue, which
                // GetManufacturingProcessByID and GetExtraAttributes do not read.
                extraAttributes.Add(new ExtraAttribute
                {
                    ExtraAttributeID = t.Field<int>("extra_attribute_id"),
                    ExtraAttributeName = t.Field<string>("extra_attribute_name"),
                    ExtraAttributeDescription = t.Field<string>("extra_attribute_description"),
                    ExtraAttributeValueType = _extraAttributeValueTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == t.Field<int?>("extra_attribute_value_type_id")),
                    NumberOfLines = t.Field<int?>("number_of_lines"),
                    DecimalPosition = t.Field<int?>("decimal_position"),
                    CheckBoxDefaultValue = t.Field<bool>("checkbox_default_value")
                });
            }
            dataTable = dataSet.Tables[1];
            // table 2: process attribute detais
            foreach (DataRow t in dataTable.Rows)
            {
                // Each detail row is matched twice by linear search: once to an extra attribute by
                // extra_attribute_id, once to a parent process by manufacturing_process_id. With
                // 50 detail rows and 20 attributes, that is up to 1,000 ID comparisons for the
                // attribute lookup alone, plus a fresh ToList copy on every row. SortOrder is not
                // read here, so list order is simply row order.
                var processAttribute = new ManufacturingProcessAttribute
                {
                    ManufacturingProcessAttributeID = t.Field<int>("manufacturing_process_attribute_id"),
                    ExtraAttribute = extraAttributes.ToList().Find(ea => ea.ExtraAttributeID == t.Field<int>("extra_attribute_id"))
                };
                // Find which manufacturing process this attribute belongs to and assign the attribute to mp
                result.ToList().Find(mp => mp.ManufacturingProcessID == t.Field<int>("manufacturing_process_id")).ProcessAttributeList.Add(processAttribute);
            }
            // Processes with no detail rows come back with their attribute list as the model
            // initializes it.
            return result; // Return the list
        }
        /// <summary>
        /// Expects five tables from the DAL. Index 0 holds the process, 1 its last editor, 2 its
        /// attributes, 3 its quality attributes and 4 the extra attribute master. If table 0 is
        /// empty, mp stays null.
        /// </summary>
        public ManufacturingProcess GetManufacturingProcessByID(int selectedManufacturingProcessID)
        {
            ManufacturingProcess mp = null;
            DataSet dataSet = _manufacturingProcessDAL.GetManufacturingProcessByID(selectedManufacturingProcessID); // Call the method of the DAL and return DataSet
            // table 1: manufacturing process
            var extraAttributes = new ObservableCollection<ExtraAttribute>();
            DataTable dataTable = dataSet.Tables[0];
            // Only the first row is used; any further rows in table 0 are ignored.
            if (dataTable.Rows.Count >= 1) // Check if the dataset is not empty
            {
                DataRow t = dataSet.Tables[0].Rows[0]; // Access the first row of the table
                // Unlike the list read, this also fills the audit fields CreatedDate, ModifiedDate
                // and DeletedFlag.
                mp = new ManufacturingProcess
                {
                    ManufacturingProcessID = t.Field<int>("manufacturing_process_id"),
                    ManufacturingProcessName = t.Field<string>("manufacturing_process_name"),
                    ManufacturingProcessDescription = t.Field<string>("manufacturing_process_description"),
                    ManufacturingProcessType = _processTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == t.Field<int?>("process_type_id")),
                    Color = t.Field<string>("color"),
                    SortOrder = t.Field<int?>("sort_order"),
                    IsQualityCheckRequired = t.Field<bool>("is_quality_check_required"),
                    IsOpticalInspectionAvailable = t.Field<bool>("is_optical_inspection_available"),
                    CreatedDate = t.Field<DateTime>("created_date"),
                    ModifiedDate = t.Field<DateTime>("modified_date"),
                    DeletedFlag = t.Field<bool>("deleted_flag"),
                };
            }
            dataTable = dataSet.Tables[1];
            // The editor table is read only to fill mp, so only when the first table produced a
            // process.
            if (mp != null && dataTable.Rows.Count >= 1) // Check if the dataset is not empty
            {
                // Only the first row of the editor table is mapped into ModifiedBy.
                DataRow t = dataSet.Tables[1].Rows[0]; // Access the first row of the table
                mp.ModifiedBy = new AppUser
                {
                    AppUserID = t.Field<int>("app_user_id"),
                    UserAccount = t.Field<string>("user_account"),
                    Name = t.Field<string>("name"),
                    Email = t.Field<string>("email"),
                    EmployeeNumber = t.Field<string>("employee_number"),
                    DeletedFlag = t.Field<bool>("deleted_flag"),
                };
            }
            // Read before tables 3 and 4 so that attributes and quality attributes can both
            // resolve their ExtraAttribute from this one list. Translation is included here.
            dataTable = dataSet.Tables[4];
            //Table 5: process attribute master
            foreach (DataRow t in dataTable.Rows)
            {
                extraAttributes.Add(new ExtraAttribute
                {
                    ExtraAttributeID = t.Field<int>("extra_attribute_id"),
                    ExtraAttributeName = t.Field<string>("extra_attribute_name"),
                    ExtraAttributeDescription = t.Field<string>("extra_attribute_description"),
                    Translation = t.Field<string>("translation"),
                    ExtraAttributeValueType = _extraAttributeValueTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == t.Field<int?>("extra_attribute_value_type_id")),
                    NumberOfLines = t.Field<int?>("number_of_lines"),
                    DecimalPosition = t.Field<int?>("decimal_position")
                });
            }
            dataTable = dataSet.Tables[2];
            //Table 3: process attribute
            foreach (DataRow t in dataTable.Rows)
            {
                // sort_order is read as a non-nullable int here, unlike the nullable SortOrder of
                // the process itself.
                var processAttribute = new ManufacturingProcessAttribute
                {
                    ManufacturingProcessAttributeID = t.Field<int>("manufacturing_process_attribute_id"),
                    ExtraAttribute = extraAttributes.ToList().Find(ea => ea.ExtraAttributeID == t.Field<int>("extra_attribute_id")),
                    SortOrder = t.Field<int>("sort_order")
                };
                // Attributes are appended in row order, so the list follows whatever order the DAL
                // returns.
                mp.ProcessAttributeList.Add(processAttribute); // Assign the attribute to mp
            }
            dataTable = dataSet.Tables[3];
            //Table 4: process quality attribute
            foreach (DataRow t in dataTable.Rows)
            {
                // Quality attributes share the same extra attribute list as the regular
                // attributes, so the same ExtraAttribute object can appear in both lists.
                var processQualityAttribute = new ManufacturingProcessQualityAttribute
                {
                    ManufacturingProcessQualityAttributeID = t.Field<int>("manufacturing_process_quality_attribute_id"),
                    ExtraAttribute = extraAttributes.ToList().Find(ea => ea.ExtraAttributeID == t.Field<int>("extra_attribute_id")),
                    SortOrder = t.Field<int>("sort_order")
                };
                // Quality attributes are appended in row order from table 4.
                mp.ProcessQualityAttributeList.Add(processQualityAttribute); // Assign the quality attribute to mp
            }
            // Returns null only when table 0 had no rows.
            return mp; // Return the result
        }

        /// <summary>
        /// Inserts the process header and then its child rows, all in one transaction. Child items
        /// are written only when flagged Insert or Delete. Update and None items are skipped.
        /// </summary>
        public int AddManufacturingProcess(ManufacturingProcess entity, ILoginUser loginUser)
        {
            int resultingManufacturingProcessID;
            // If any call throws before Complete, disposing the scope rolls back the header insert
            // and every child write together.
            using (TransactionScope ts = new TransactionScope()) // Create a transaction scope
            {
                // ManufacturingProcessType must be set, because its CodeID is read directly. The
                // DAL returns the new process ID.
                resultingManufacturingProcessID = _manufacturingProcessDAL.InsertManufacturingProcess(
                    entity.ManufacturingProcessName,
                    entity.ManufacturingProcessDescription,
                    entity.ManufacturingProcessType.CodeID,
                    entity.Color,
                    entity.SortOrder,
                    entity.IsQualityCheckRequired,
                    entity.IsOpticalInspectionAvailable,
                    loginUser.AppUserID
                );
                // The new ID is stored on the entity before the children are processed, because
                // every child insert passes entity.ManufacturingProcessID as its parent key.
                entity.ManufacturingProcessID = resultingManufacturingProcessID;

                // A null or empty list skips both loops for attributes.
                if (entity.ProcessAttributeList != null && entity.ProcessAttributeList.Count > 0)
                {
                    foreach (ManufacturingProcessAttribute processAttribute in entity.ProcessAttributeList) // Repeat the loop for each process attribute
                    {
                        // ExtraAttribute must be set on an Insert item, because its
                        // ExtraAttributeID is read directly.
                        if (processAttribute.Action == ListAction.Insert)
                        {
                            var resultingManufacturingProcessAttributeID = _manufacturingProcessDAL.InsertManufacturingProcessAttribute(
                                entity.ManufacturingProcessID,
                                processAttribute.ExtraAttribute.ExtraAttributeID,
                                processAttribute.SortOrder,
                                loginUser.AppUserID
                            );
                            // A returned 0 leaves the item's existing ID unchanged. For example, a
                            // new item holding ID 0 keeps 0 when the DAL returns 0, and gets 57
                            // when the DAL returns 57.
                            if (resultingManufacturingProcessAttributeID != 0)
                                processAttribute.ManufacturingProcessAttributeID = resultingManufacturingProcessAttributeID;
                        }
                        else if (processAttribute.Action == ListAction.Delete)
                        {
                            // The delete uses the ID the item already holds, so it only affects
                            // rows that were saved before.
                            _manufacturingProcessDAL.DeleteManufacturingProcessAttribute(
                                processAttribute.ManufacturingProcessAttributeID,
                                loginUser.AppUserID
                            );
                        }
                    }
                    // second loop: Update Action to None for new and remove deleted items from the list since physically deleted
                    for (int i = entity.ProcessAttributeList.Count - 1; i >= 0; i--) // Loop backwards so items can be removed
                    {
                        // Removing index i shifts only the items after it, so walking backwards
                        // leaves the indexes still to visit unchanged. For example, [A Insert, B
                        // Delete, C None] becomes [A None, C None]: C is left alone at i=2, B is
                        // removed at i=1, and A is reset at i=0.
                        var processAttribute = entity.ProcessAttributeList[i];
                        if (processAttribute.Action == ListAction.Insert)
                            processAttribute.Action = ListAction.None;
                        else if (processAttribute.Action == ListAction.Delete)
                            entity.ProcessAttributeList.Remove(processAttribute);
                    }
                }

                // Quality attributes follow the same two-pass pattern as attributes: write to the
                // database first, then reconcile the in-memory list.
                if (entity.ProcessQualityAttributeList != null && entity.ProcessQualityAttributeList.Count > 0)
                {
                    foreach (ManufacturingProcessQualityAttribute qualityAttribute in entity.ProcessQualityAttributeList) // Repeat the loop for each process quality attribute
                    {
                        if (qualityAttribute.Action == ListAction.Insert)
                        {
                            var resultingManufacturingProcessQualityAttributeID = _manufacturingProcessDAL.InsertManufacturingProcessQualityAttribute(
                                entity.ManufacturingProcessID,
                                qualityAttribute.ExtraAttribute.ExtraAttributeID,
                                qualityAttribute.SortOrder,
                                loginUser.AppUserID
                            );
                            // Same rule as for attributes: a 0 from the DAL keeps the item's
                            // current ID.
                            if (resultingManufacturingProcessQualityAttributeID != 0)
                                qualityAttribute.ManufacturingProcessQualityAttributeID = resultingManufacturingProcessQualityAttributeID;
                        }
                        else if (qualityAttribute.Action == ListAction.Delete)
                        {
                            _manufacturingProcessDAL.DeleteManufacturingProcessQualityAttribute(
                                qualityAttribute.ManufacturingProcessQualityAttributeID,
                                loginUser.AppUserID
                            );
                        }
                    }
                    // second loop: Update Action to None for new and remove deleted items from the list since physically deleted
                    for (int i = entity.ProcessQualityAttributeList.Count - 1; i >= 0; i--) // Loop backwards so items can be removed
                    {
                        var qualityAttribute = entity.ProcessQualityAttributeList[i];
                        if (qualityAttribute.Action == ListAction.Insert)
                            qualityAttribute.Action = ListAction.None;
                        else if (qualityAttribute.Action == ListAction.Delete)
                            entity.ProcessQualityAttributeList.Remove(qualityAttribute);
                    }
                }
                // Commits only after both child lists are processed, so the header and all its
                // children are saved together or not at all.
                ts.Complete(); // Commit the transaction
            }
            // This is the same value already written to entity.ManufacturingProcessID.
            return resultingManufacturingProcessID; // Return the newly generated ID just in case you need it for anything else
        }
        /// <summary>
        /// Saves changes to an existing process in one transaction. Child items are handled by
        /// their own Action: Insert is inserted, Update is updated, Delete is deleted.
        /// </summary>
        public void UpdateManufacturingProcess(ManufacturingProcess entity, ILoginUser loginUser)
        {
            // Header and child writes share one scope, so an exception in any of them rolls back
            // the whole save.
            using (TransactionScope ts = new TransactionScope()) // Create a transaction scope
            {
                // The header row is written only when the process itself is flagged Update. The
                // child lists are processed whatever the header's flag is.
                if (entity.Action == ListAction.Update)
                    _manufacturingProcessDAL.UpdateManufacturingProcess(
                        entity.ManufacturingProcessID,
                        entity.ManufacturingProcessName,
                        entity.ManufacturingProcessDescription,
                        entity.ManufacturingProcessType.CodeID,
                        entity.Color,
                        entity.SortOrder,
                        entity.IsQualityCheckRequired,
                        entity.IsOpticalInspectionAvailable,
                        loginUser.AppUserID
                    );
                // The loop runs over every item, but only items flagged Insert, Update or Delete
                // reach the DAL; None items are passed over.
                if (entity.ProcessAttributeList != null && entity.ProcessAttributeList.Count > 0)
                {
                    foreach (ManufacturingProcessAttribute processAttribute in entity.ProcessAttributeList) // Repeat the loop for each process attribute
                    {
                        if (processAttribute.Action == ListAction.Insert)
                        {
                            var resultingManufacturingProcessAttributeID = _manufacturingProcessDAL.InsertManufacturingProcessAttribute(
                                entity.ManufacturingProcessID,
                                processAttribute.ExtraAttribute.ExtraAttributeID,
                                processAttribute.SortOrder,
                                loginUser.AppUserID
                            );
                            // As in AddManufacturingProcess, a 0 result keeps the item's current
                            // ID.
                            if (resultingManufacturingProcessAttributeID != 0)
                                processAttribute.ManufacturingProcessAttributeID = resultingManufacturingProcessAttributeID;
                        }
                        else if (processAttribute.Action == ListAction.Update)
                        {
                            // The update passes the attribute's own ID together with the parent
                            // process ID and its current extra attribute and sort order.
                            _manufacturingProcessDAL.UpdateManufacturingProcessAttribute(
                                processAttribute.ManufacturingProcessAttributeID,
                                entity.ManufacturingProcessID,
                                processAttribute.ExtraAttribute.ExtraAttributeID,
                                processAttribute.SortOrder,
                                loginUser.AppUserID
                            );
                        }
                        else if (processAttribute.Action == ListAction.Delete)
                        {
                            // Deletion is by the item's stored ID, and the item is then removed
                            // from the list in the second loop below.
                            _manufacturingProcessDAL.DeleteManufacturingProcessAttribute(
                                processAttribute.ManufacturingProcessAttributeID,
                                loginUser.AppUserID
                            );
                        }
                    }
                    // second loop: Update Action to None for new and remove deleted items from the list since physically deleted
                    for (int i = entity.ProcessAttributeList.Count - 1; i >= 0; i--) // Loop backwards so items can be removed
                    {
                        // Walks backwards so that removing Delete items does not shift the indexes
                        // still to be visited.
                        var processAttribute = entity.ProcessAttributeList[i]; 
                        // Only Insert items are reset to None. Update items keep their flag
                        // after the save.
                        if (processAttribute.Action == ListAction.Insert)
                            processAttribute.Action = ListAction.None;
                        else if (processAttribute.Action == ListAction.Delete)
                            entity.ProcessAttributeList.Remove(processAttribute);
                    }
                }
                // A null or empty list skips both loops. Otherwise the same Insert/Update/Delete
                // handling applies.
                if (entity.ProcessQualityAttributeList != null && entity.ProcessQualityAttributeList.Count > 0)
                {
                    // Same Insert, Update and Delete dispatch as for attributes, using the
                    // quality-attribute DAL calls.
                    foreach (ManufacturingProcessQualityAttribute qualityAttribute in entity.ProcessQualityAttributeList) // Repeat the loop for each process quality attribute
                    {
                        if (qualityAttribute.Action == ListAction.Insert)
                        {
                            var resultingManufacturingProcessQualityAttributeID = _manufacturingProcessDAL.InsertManufacturingProcessQualityAttribute(
                                entity.ManufacturingProcessID,
                                qualityAttribute.ExtraAttribute.ExtraAttributeID,
                                qualityAttribute.SortOrder,
                                loginUser.AppUserID
                            );
                            if (resultingManufacturingProcessQualityAttributeID != 0)
                                qualityAttribute.ManufacturingProcessQualityAttributeID = resultingManufacturingProcessQualityAttributeID;
                        }
                        else if (qualityAttribute.Action == ListAction.Update)
                        {
                            // Sends the quality attribute's own ID, the parent ID, the extra
                            // attribute ID and the sort order.
                            _manufacturingProcessDAL.UpdateManufacturingProcessQualityAttribute(
                                qualityAttribute.ManufacturingProcessQualityAttributeID,
                                entity.ManufacturingProcessID,
                                qualityAttribute.ExtraAttribute.ExtraAttributeID,
                                qualityAttribute.SortOrder,
                                loginUser.AppUserID
                            );
                        }
                        else if (qualityAttribute.Action == ListAction.Delete)
                        {
                            _manufacturingProcessDAL.DeleteManufacturingProcessQualityAttribute(
                                qualityAttribute.ManufacturingProcessQualityAttributeID,
                                loginUser.AppUserID
                            );
                        }
                    }
                    // second loop: Update Action to None for new and remove deleted items from the list since physically deleted
                    for (int i = entity.ProcessQualityAttributeList.Count - 1; i >= 0; i--) // Loop backwards so items can be removed
                    {
                        // Same backward reconciliation as for attributes: Insert items become None
                        // and Delete items leave the list.
                        var qualityAttribute = entity.ProcessQualityAttributeList[i];
                        if (qualityAttribute.Action == ListAction.Insert)
                            qualityAttribute.Action = ListAction.None;
                        else if (qualityAttribute.Action == ListAction.Delete)
                            entity.ProcessQualityAttributeList.Remove(qualityAttribute);
                    }
                }
                // Nothing is committed unless every write above succeeded without throwing.
                ts.Complete(); // Commit the transaction
            }
        }
        /// <summary>
        /// Removes a process by ID together with all its attributes and quality attributes, as one
        /// transaction.
        /// </summary>
        public void DeleteManufacturingProcess(int manufacturingProcessID, ILoginUser loginUser)
        {
            using (TransactionScope ts = new TransactionScope()) // Create a transaction scope
            {
                // The child rows are removed before the process row itself, and all three calls
                // succeed or roll back together.
                _manufacturingProcessDAL.DeleteManufacturingProcessAttributesByID(manufacturingProcessID, loginUser.AppUserID);
                _manufacturingProcessDAL.DeleteManufacturingProcessQualityAttributesByID(manufacturingProcessID, loginUser.AppUserID);
                _manufacturingProcessDAL.DeleteManufacturingProcess(manufacturingProcessID, loginUser.AppUserID);
                ts.Complete(); // Commit the transaction
            }
        }

        /// <summary>
        /// All extra attributes, for picking the attributes of a process.
        /// </summary>
        public ObservableCollection<ExtraAttribute> GetExtraAttributes()
        {
            // The DAL returns a single DataTable here, not a DataSet. Each row is mapped like
            // table 5 in GetManufacturingProcessByID, including Translation but without
            // CheckBoxDefaultValue.
            var result = new ObservableCollection<ExtraAttribute>();
            foreach (DataRow t in _manufacturingProcessDAL.GetExtraAttributes().Rows)
            {
                result.Add(new ExtraAttribute
                {
                    ExtraAttributeID = t.Field<int>("extra_attribute_id"),
                    ExtraAttributeName = t.Field<string>("extra_attribute_name"),
                    ExtraAttributeDescription = t.Field<string>("extra_attribute_description"),
                    Translation = t.Field<string>("translation"),
                    ExtraAttributeValueType = _extraAttributeValueTypeCodes.ListOfCodes.ToList().Find(c => c.CodeID == t.Field<int?>("extra_attribute_value_type_id")),
                    NumberOfLines = t.Field<int?>("number_of_lines"),
                    DecimalPosition = t.Field<int?>("decimal_position")
                });
            }
            // The list is built fresh on each call, in the DAL's row order.
            return result;
        }
    }
}
