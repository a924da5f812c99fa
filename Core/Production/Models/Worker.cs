/*
 * Models a worker with a required name and a required type code, an optional linked AppUser and a
 * DeletedFlag. Each property is stored through ModelBase.SetProperty.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;

namespace BELTATRO.Core.Production.Models
{
    public class Worker : ModelBase
    {
        private int _workerID;
        private string _workerName;
        private Code _workerType;
        private AppUser _user;
        private bool _deletedFlag;
        /// <summary>
        /// WorkerList holds further Worker objects inside a Worker, so instances can nest. It
        /// starts empty rather than null.
        /// </summary>
        private ObservableCollection<Worker> _workerList = new ObservableCollection<Worker>();

        public int WorkerID { get => _workerID; set => SetProperty(ref _workerID, value); }
        [Required]
        public string WorkerName { get => _workerName; set => SetProperty(ref _workerName, value); }
        [Required]
        public Code WorkerType { get => _workerType; set => SetProperty(ref _workerType, value); }
        public AppUser User { get => _user; set => SetProperty(ref _user, value); }
        public bool DeletedFlag { get => _deletedFlag; set => SetProperty(ref _deletedFlag, value); }
        public ObservableCollection<Worker> WorkerList { get => _workerList; set => SetProperty(ref _workerList, value); }
    }
}
