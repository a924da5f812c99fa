/*
 * Lists .prn result files from a folder, taken from a network share or, when this machine has the
 * share host's address, from a local drive, filtered by a date range and sorted oldest first.
 * OnLoad clears the list, sets the range to today, and calls ConnectNetworkDrive before FolderDir,
 * because ConnectNetworkDrive sets IsLocal, which FolderDir reads to pick the folder. A search
 * date change lists again with the IsLocal value from the last load and does not reconnect. Each
 * entry keeps only the file name without ".prn" and its last write time.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ProductionOrderResultByFileReadViewModel : ListViewModelBase<FileRead, IEquipmentService>
    {
        public ProductionOrderResultByFileReadViewModel(IEventAggregator eventAggregator, IEquipmentService equipmentService, IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService)
            : base(eventAggregator, equipmentService, regionManager, loginUser)
        {
            _dialogService = dialogService;           
            _title = (string)Application.Current.Resources["Title.FileRead"];
        }

        private IDialogService _dialogService;
        private WindowToken _token;

        /// <summary>
        /// Lower bound, compared with its time part included; OnLoad sets it to midnight today.
        /// </summary>
        private DateTime _searchDateFrom;
        public DateTime SearchDateFrom
        {
            get { return _searchDateFrom; }
            set { SetProperty(ref _searchDateFrom, value); }
        }

        /// <summary>
        /// OnLoad sets it to the current time; FolderDir reads only its date.
        /// </summary>
        private DateTime _searchDateTo;
        public DateTime SearchDateTo
        {
            get { return _searchDateTo; }
            set { SetProperty(ref _searchDateTo, value); }
        }

        NetworkConnector _networkConnector = new NetworkConnector();
        // The host of the result-file share, from the ResultFileShareHost setting.
        private static readonly string ShareHost = System.Configuration.ConfigurationManager.AppSettings["ResultFileShareHost"];
        /// <summary>
        /// Starts false, so a FolderDir call before ConnectNetworkDrive uses the share path.
        /// </summary>
        private bool IsLocal;

        protected sealed override void OnLoad()
        {
            // The list is recreated first, so the block below runs on every load and both search
            // dates are reset to today.
            EntityList = new ObservableCollection<FileRead>();
            if (_entityList.Count == 0)
            {
                SearchDateFrom = DateTime.Today;
                SearchDateTo = DateTime.Now;
                ConnectNetworkDrive();
                FolderDir();
            }
        }
        private void FolderDir()
        {
            EntityList = new ObservableCollection<FileRead>();
            FileRead file = new FileRead();
            string directory = "";
            if (!IsLocal)
                directory = @"\\" + ShareHost + @"\리핑\";
            else
                directory = @"D:\리핑\";
            System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(directory);
            // A folder that is missing or unreachable leaves the list empty without an error.
            if (dirInfo.Exists)
            {

                foreach (System.IO.FileInfo fileInfo in dirInfo.GetFiles())
                {
                    // Only files written from SearchDateFrom through the whole day of SearchDateTo
                    // with an extension of exactly ".prn" are listed. Equals is case-sensitive, so
                    // ".PRN" is skipped.
                    if ((fileInfo.LastWriteTime >= SearchDateFrom) && (fileInfo.LastWriteTime < SearchDateTo.Date.AddDays(1)) && (System.IO.Path.GetExtension(fileInfo.FullName).Equals(".prn")))
                    {
                        file = new FileRead();
                        file.FileName = fileInfo.Name;
                        // Replace removes every ".prn" in the name, not only the extension; e.g.
                        // "A01.prn" becomes "A01".
                        file.FileName = file.FileName.Replace(".prn", "");
                        file.UpdatedDate = fileInfo.LastWriteTime;
                        EntityList.Add(file);
                    }
                }

            }
            if (EntityList.Count > 0)
            {
                // Sorts ascending by write time into a new collection; OrderBy is stable, so files
                // with equal times keep their directory order.
                EntityList = new ObservableCollection<FileRead>(_entityList.OrderBy(c => c.UpdatedDate));
            }
        }
        private bool ConnectNetworkDrive()
        {
            // Resolves this machine's own host name and compares each address as text with
            // ShareHost, so a local match needs the setting written exactly as one of those
            // address strings.
            IPHostEntry hostInfo = Dns.GetHostEntry(Dns.GetHostName());
            IPAddress[] addresses = hostInfo.AddressList;
            for (int i = 0; i < addresses.Length; i++)
            {
                if (addresses[i].ToString().Equals(ShareHost))
                {
                    IsLocal = true;
                    return IsLocal;
                }
            }
            string sharePath = @"\\" + ShareHost + @"\리핑";
            string username = "shareuser";
            string password = "<password>";
            // One logon attempt: when the share is unreachable or refuses it, the folder is not
            // found below and the list stays empty.
            _networkConnector.TryConnectNetwork(sharePath, username, password);
            // IsLocal ends false after the attempt whether the logon worked or not.
            IsLocal = false;
            return IsLocal;
        }
        public void OnSearchDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Lists again with the new dates without reconnecting.
            FolderDir();
        }
        /// <summary>
        /// Maps a status code to success: 0 gives true, any other value false.
        /// </summary>
        private bool TryConnectResult(int state)
        {
            bool result = true;
            if (state != 0)
            {
                result = false;
            }
            return result;
        }
    }
}
