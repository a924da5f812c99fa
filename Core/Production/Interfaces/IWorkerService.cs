/*
 * Exposes worker operations in terms of Worker models and an ILoginUser; GetWorkers defaults the
 * worker type to an empty string when the caller omits it.
 */
using System.Collections.ObjectModel;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Models;

namespace BELTATRO.Core.Production.Interfaces
{
    public interface IWorkerService
    {
        ObservableCollection<Worker> GetWorkers(string searchText, string workerType = "");
        void DeleteWorker(int workerID, ILoginUser loginUser);
        Worker GetWorkerByID(int workerID);
        int AddWorker(Worker worker, ILoginUser loginUser);
        void UpdateWorker(Worker worker, ILoginUser loginUser);
    }
}
