/*
 * Turns result sets from the worker data layer into Worker and AppUser objects, and writes worker
 * changes back. The read methods build users first, so that each worker row can find its user by
 * app user id. Worker types and organizational units are looked up in the code lists held in
 * fields. The write methods save the worker row and its sub-worker mapping rows in one
 * TransactionScope. They then tidy WorkerList so each entry's Action matches what was saved.
 */
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Transactions;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;

namespace BELTATRO.Module.Production.Services
{
    public class WorkerService : IWorkerService
    {
        /// <summary>
        /// Every read and write goes through this data layer; the two lists below only turn ids
        /// into objects.
        /// </summary>
        private IWorkerDAL _workerDAL;
        private WorkerTypeCodes _workerTypeCodes;
        private OrganizationalUnits _organizationalUnits;

        public WorkerService(IWorkerDAL workerDAL, WorkerTypeCodes workerTypeCodes, OrganizationalUnits organizationalUnits)
        {
            _workerDAL = workerDAL;
            _workerTypeCodes = workerTypeCodes;
            _organizationalUnits = organizationalUnits;
        }

        /// <summary>
        /// The dataset must hold workers in table 0 and their users in table 1. An empty table 0
        /// gives an empty collection, not null.
        /// </summary>
        public ObservableCollection<Worker> GetWorkers(string searchText, string workerType = "")
        {
            ObservableCollection<Worker> workerList = new ObservableCollection<Worker>();
            DataSet responseSet = _workerDAL.GetWorkers(searchText, workerType);
            DataTable tbl = responseSet.Tables[1];
            var userList = new List<AppUser>();
            foreach (DataRow dr in tbl.Rows)
            {
                // The unit is found by comparing with a nullable column. A null
                // organizational_unit_id, or one not in the list, leaves OrganizationalUnit null.
                userList.Add(new AppUser()
                {
                    AppUserID = dr.Field<int>("app_user_id"),
                    UserAccount = dr.Field<string>("user_account"),
                    Name = dr.Field<string>("name"),
                    OrganizationalUnit = _organizationalUnits.ListOfOrganizationalUnits.ToList().Find(ou => ou.OrganizationalUnitID == dr.Field<int?>("organizational_unit_id"))
                });
            }

            tbl = responseSet.Tables[0];
            foreach (DataRow dr in tbl.Rows)
            {
                // A worker_type_id missing from the code list gives a null WorkerType. A null or
                // unmatched app_user_id gives a null User.
                workerList.Add(new Worker
                {
                    WorkerID = dr.Field<int>("worker_id"),
                    WorkerName = dr.Field<string>("worker_name"),
                    WorkerType = _workerTypeCodes.ListOfCodes.ToList().Find(wt => wt.CodeID == dr.Field<int>("worker_type_id")),
                    User = userList.Find(u => u.AppUserID == dr.Field<int?>("app_user_id")),
                    DeletedFlag = dr.Field<bool>("deleted_flag"),
                });
            }

            return workerList;
        }

        /// <summary>
        /// The login user's id goes to the data layer with the worker id, so loginUser must not be
        /// null.
        /// </summary>
        public void DeleteWorker(int workerID, ILoginUser loginUser)
        {
            _workerDAL.DeleteWorker(workerID, loginUser.AppUserID);
        }

        /// <summary>
        /// Reads four tables: 0 is the worker, 1 is its users, 2 is its sub-workers, and 3 is the
        /// sub-workers' users. If table 0 has no rows, the worker stays null.
        /// </summary>
        public Worker GetWorkerByID(int workerID)
        {
            Worker worker = null;

            DataSet responseSet = _workerDAL.GetWorkerByID(workerID);
            var userList = new List<AppUser>();
            DataTable tbl = responseSet.Tables[1];
            foreach (DataRow dr in tbl.Rows)
            {
                userList.Add(new AppUser()
                {
                    AppUserID = dr.Field<int>("app_user_id"),
                    UserAccount = dr.Field<string>("user_account"),
                    Name = dr.Field<string>("name"),
                    Email = dr.Field<string>("email"),
                    EmployeeNumber = dr.Field<string>("employee_number"),
                    OrganizationalUnit = _organizationalUnits.ListOfOrganizationalUnits.ToList().Find(ou => ou.OrganizationalUnitID == dr.Field<int?>("organizational_unit_id")),
                    DeletedFlag = dr.Field<bool>("deleted_flag")
                });
            }

            tbl = responseSet.Tables[0];
            foreach (DataRow dr in tbl.Rows)
            {
                worker = new Worker
                {
                    WorkerID = dr.Field<int>("worker_id"),
                    WorkerName = dr.Field<string>("worker_name"),
                    WorkerType = _workerTypeCodes.ListOfCodes.ToList().Find(wtc => wtc.CodeID == dr.Field<int>("worker_type_id")),
                    User = userList.Find(u => u.AppUserID == dr.Field<int?>("app_user_id")),
                    DeletedFlag = dr.Field<bool>("deleted_flag")
                };
                // Only the first row of table 0 is used; any later rows are ignored.
                break;
            }

            // Table 3 users go into the same list before table 2 is read. This lets a sub-worker
            // match a user from either table. If an id is in both tables, Find returns the table 1
            // entry, because it was added first.
            tbl = responseSet.Tables[3];
            foreach (DataRow dr in tbl.Rows)
            {
                userList.Add(new AppUser()
                {
                    AppUserID = dr.Field<int>("app_user_id"),
                    UserAccount = dr.Field<string>("user_account"),
                    Name = dr.Field<string>("name"),
                    Email = dr.Field<string>("email"),
                    EmployeeNumber = dr.Field<string>("employee_number"),
                    OrganizationalUnit = _organizationalUnits.ListOfOrganizationalUnits.ToList().Find(ou => ou.OrganizationalUnitID == dr.Field<int?>("organizational_unit_id")),
                    DeletedFlag = dr.Field<bool>("deleted_flag")
                });
            }

            tbl = responseSet.Tables[2];
            foreach (DataRow dr in tbl.Rows)
            {
                worker.WorkerList.Add(new Worker
                {
                    WorkerID = dr.Field<int>("worker_id"),
                    WorkerName = dr.Field<string>("worker_name"),
                    WorkerType = _workerTypeCodes.ListOfCodes.ToList().Find(wtc => wtc.CodeID == dr.Field<int>("worker_type_id")),
                    User = userList.Find(u => u.AppUserID == dr.Field<int?>("app_user_id")),
                    DeletedFlag = dr.Field<bool>("deleted_flag")
                });
            }

            return worker;
        }

        /// <summary>
        /// Inserts the worker, then applies each sub-worker's mapping action using the id that
        /// InsertWorker returns. The passed worker's WorkerID is not set; the caller gets the new
        /// id only as the return value.
        /// </summary>
        public int AddWorker(Worker worker, ILoginUser loginUser)
        {
            int newWorkerID;
            using (var trn = new TransactionScope())
            {
                // WorkerType must not be null. User may be null, in which case a null app user id
                // is stored.
                newWorkerID = _workerDAL.InsertWorker(worker.WorkerName, worker.WorkerType.CodeID, worker.User?.AppUserID, loginUser.AppUserID);

                foreach (Worker subWorker in worker.WorkerList)
                {
                    if (subWorker.Action == ListAction.Insert)
                    {
                        _workerDAL.InsertMapWorkerToWorker(newWorkerID, subWorker.WorkerID);
                    }
                    else if (subWorker.Action == ListAction.Delete)
                    {
                        _workerDAL.DeleteMapWorkerToWorker(newWorkerID, subWorker.WorkerID);
                    }
                }
                // Walks backward so that RemoveAt does not shift the entries still to be visited.
                // For example, with [Delete, Insert]: at i=1 Insert becomes None, and at i=0 the
                // entry is removed. One entry with None is left.
                for (int i = worker.WorkerList.Count - 1; i >= 0; i--)
                {
                    if (worker.WorkerList[i].Action == ListAction.Insert)
                        worker.WorkerList[i].Action = ListAction.None;
                    else if (worker.WorkerList[i].Action == ListAction.Delete)
                        worker.WorkerList.RemoveAt(i);
                }
                // If any data layer call throws before this line, the scope is disposed without
                // completing and every write in it rolls back.
                trn.Complete();
            }
            return newWorkerID;
        }

        /// <summary>
        /// The worker row is written only when its Action is Update. Mapping changes are applied
        /// whatever its Action is, so a worker marked None can still gain or lose sub-workers.
        /// </summary>
        public void UpdateWorker(Worker worker, ILoginUser loginUser)
        {
            using (var trn = new TransactionScope())
            {
                if (worker.Action == ListAction.Update)
                    _workerDAL.UpdateWorker(worker.WorkerID, worker.WorkerName, worker.WorkerType.CodeID, worker.User?.AppUserID, loginUser.AppUserID);

                foreach (Worker subWorker in worker.WorkerList)
                {
                    if (subWorker.Action == ListAction.Insert)
                    {
                        _workerDAL.InsertMapWorkerToWorker(worker.WorkerID, subWorker.WorkerID);
                    }
                    else if (subWorker.Action == ListAction.Delete)
                    {
                        _workerDAL.DeleteMapWorkerToWorker(worker.WorkerID, subWorker.WorkerID);
                    }
                }
                // Same tidy-up as in AddWorker. Entries with any other Action, such as None, are
                // kept as they are.
                for (int i = worker.WorkerList.Count - 1; i >= 0; i--)
                {
                    if (worker.WorkerList[i].Action == ListAction.Insert)
                        worker.WorkerList[i].Action = ListAction.None;
                    else if (worker.WorkerList[i].Action == ListAction.Delete)
                        worker.WorkerList.RemoveAt(i);
                }
                // Commits the worker update and all mapping changes together.
                trn.Complete();
            }
        }
    }
}
