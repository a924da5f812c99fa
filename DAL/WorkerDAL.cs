/*
 * Reads and maintains workers, their linked application users, and the mapping of workers to
 * sub-workers through the DataAccess helpers. Deletion only sets deleted_flag, so a deleted worker
 * can still be read by id and still appears in sub-worker lists while the search hides it. Each
 * read returns workers and their users as separate tables that the caller joins on app_user_id.
 */
using System.Data;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class WorkerDAL : DataAccess, IWorkerDAL
    {
        private const string WorkerColumns = "w.worker_id, w.worker_name, w.worker_type_id, w.app_user_id, w.deleted_flag";
        private const string UserColumns = SqlParts.AppUser + ", u.deleted_flag";

        /// <summary>Table 0: the workers that are not deleted (workerType: a code name, "" for all); table 1: their users.</summary>
        public DataSet GetWorkers(string searchText, string workerType)
        {
            // The LEFT JOIN keeps workers without a type when workerType is null or empty;
            // otherwise only workers whose type code_name equals it match. A null searchText
            // matches every name, and matching ignores case.
            const string filter = @"FROM worker w LEFT JOIN code t ON t.code_id = w.worker_type_id
                WHERE NOT w.deleted_flag AND w.worker_name ILIKE '%' || coalesce(@searchText::text, '') || '%'
                AND (coalesce(@workerType::text, '') = '' OR t.code_name = @workerType::text)";
            // The users table reuses the same filter inside IN, so it holds the users of exactly
            // the listed workers; workers with no user add nothing.
            return GetDataSet("SELECT " + WorkerColumns + " " + filter + @" ORDER BY w.worker_name, w.worker_id;
                SELECT " + UserColumns + " FROM app_user u WHERE u.app_user_id IN (SELECT w.app_user_id " + filter + ");",
                "searchText", searchText, "workerType", workerType);
        }

        public void DeleteWorker(int workerID, int appUserID)
        {
            // Only flags the row, so its map rows stay and GetWorkerByID still returns it.
            ExecuteNonQuery(@"UPDATE worker SET deleted_flag = true, modified_by = @appUserID, modified_date = now()
                WHERE worker_id = @workerID", "workerID", workerID, "appUserID", appUserID);
        }

        /// <summary>Table 0: the worker; 1: its user; 2: its sub-workers; 3: their users.</summary>
        public DataSet GetWorkerByID(int workerID)
        {
            // Sub-workers are listed whether deleted or not, by name then id; table 1 is empty
            // when the worker has no linked user.
            return GetDataSet("SELECT " + WorkerColumns + @" FROM worker w WHERE w.worker_id = @workerID;
                SELECT " + UserColumns + @" FROM worker w JOIN app_user u ON u.app_user_id = w.app_user_id WHERE w.worker_id = @workerID;
                SELECT " + WorkerColumns + @" FROM map_worker_to_worker m JOIN worker w ON w.worker_id = m.sub_worker_id
                    WHERE m.worker_id = @workerID ORDER BY w.worker_name, w.worker_id;
                SELECT " + UserColumns + @" FROM app_user u WHERE u.app_user_id IN (SELECT w.app_user_id FROM map_worker_to_worker m
                    JOIN worker w ON w.worker_id = m.sub_worker_id WHERE m.worker_id = @workerID);",
                "workerID", workerID);
        }

        public int InsertWorker(string workerName, int workerTypeID, int? appUserID, int loginUserID)
        {
            // A null appUserID leaves the worker unlinked; loginUserID is recorded as both creator
            // and modifier.
            return (int)ExecuteScalar(@"INSERT INTO worker (worker_name, worker_type_id, app_user_id, created_by, modified_by)
                VALUES (@workerName, @workerTypeID, @appUserID, @loginUserID, @loginUserID) RETURNING worker_id",
                "workerName", workerName, "workerTypeID", workerTypeID, "appUserID", appUserID, "loginUserID", loginUserID);
        }

        public void UpdateWorker(int workerID, string workerName, int workerTypeID, int? appUserID, int loginUserID)
        {
            // All three fields are replaced, so a null appUserID unlinks the worker's user.
            ExecuteNonQuery(@"UPDATE worker SET worker_name = @workerName, worker_type_id = @workerTypeID, app_user_id = @appUserID,
                modified_by = @loginUserID, modified_date = now() WHERE worker_id = @workerID",
                "workerID", workerID, "workerName", workerName, "workerTypeID", workerTypeID, "appUserID", appUserID, "loginUserID", loginUserID);
        }

        public void InsertMapWorkerToWorker(int workerID, int subWorkerID)
        {
            // Adds one pair; DeleteMapWorkerToWorker removes only the matching pair and leaves the
            // worker's other sub-workers.
            ExecuteNonQuery("INSERT INTO map_worker_to_worker (worker_id, sub_worker_id) VALUES (@workerID, @subWorkerID)",
                "workerID", workerID, "subWorkerID", subWorkerID);
        }

        public void DeleteMapWorkerToWorker(int workerID, int subWorkerID)
        {
            ExecuteNonQuery("DELETE FROM map_worker_to_worker WHERE worker_id = @workerID AND sub_worker_id = @subWorkerID",
                "workerID", workerID, "subWorkerID", subWorkerID);
        }
    }
}
