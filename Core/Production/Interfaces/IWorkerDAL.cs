/*
 * Declares worker data access: reads return raw DataSet results, inserts hand back an int, writes
 * take plain IDs and names, and separate calls add or remove a worker-to-sub-worker mapping.
 */
using System.Data;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IWorkerDAL
    {
        DataSet GetWorkers(string searchText, string workerType);
        void DeleteWorker(int workerID, int appUserID);
        DataSet GetWorkerByID(int workerID);
        int InsertWorker(string workerName, int workerTypeID, int? appUserID, int loginUserID);
        void UpdateWorker(int workerID, string workerName, int workerTypeID, int? appUserID, int loginUserID);
        void InsertMapWorkerToWorker(int workerID, int subWorkerID);
        void DeleteMapWorkerToWorker(int workerID, int subWorkerID);
    }
}
