/*
 * Drives a Prism region's detail screen for one manufacturing process and its two child lists,
 * process attributes and quality attributes. OnNavigatedTo reads a Command parameter and picks a
 * mode: a blank entity, a stored entity reloaded by ID and shown read-only, an editable state, or
 * a save that inserts or updates through the service and then publishes
 * ManufacturingProcessUpdatedEvent. Child rows carry a ListAction mark (Insert, Update, Delete,
 * None) instead of being dropped at once, and each grid binds to a collection view that hides rows
 * marked Delete and sorts by SortOrder. Whenever a list changes shape, that view is rebuilt.
 * ConfirmNavigationRequest runs before every navigation and can hold it back while marks are
 * pending or when the Save check fails.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// Entity, _entity, _entityService, _loginUser, _eventAggregator, IsReadOnly, IsChanged and
    /// Nothing come from the base class; this class only sets them according to the navigation
    /// command.
    /// </summary>
    public class ManufacturingProcessDetailsViewModel : ListDetailsViewModelBase<ManufacturingProcess, IManufacturingProcessService>,
                                              Prism.Regions.INavigationAware, Prism.Regions.IConfirmNavigationRequest
    {
        #region Fields

        private IDialogService _dialogService;
        private CodeType _codeType;
        private ProcessTypeCodes _processTypeCodes;
        private ProcessAttributeCodes _processAttributeCodes;
        /// <summary>
        /// Each view wraps the entity's list itself, so marks set on rows show through. A new view
        /// has no filter or sort until one is added, which is why every rebuild below adds both
        /// again.
        /// </summary>
        private ICollectionView _processAttributeCollection;
        private ICollectionView _processQualityAttributeCollection;

        #endregion

        #region Comamnds

        /// <summary>
        /// Commands for the quality-attribute grid; the process-attribute grid uses the base
        /// class's OnNew, OnDelete and OnRefresh overrides below.
        /// </summary>
        public DelegateCommand NewQualityAttributeCommand { get; private set; }
        public DelegateCommand DeleteQualityAttributeCommand { get; private set; }
        public DelegateCommand RefreshQualityAttributeCommand { get; private set; }

        #endregion

        #region Properties
        public ProcessTypeCodes ProcessTypeCodes
        {
            get
            {
                return _processTypeCodes;
            }
            set
            {
                SetProperty(ref _processTypeCodes, value, "ProcessTypeCodes");
            }
        }

        /// <summary>
        /// 공정속성 복사본 collection:
        /// ManufacturingProcessAttributeList는 Entity (변경구분을 의미하는 Action = ListAction.Delete)를 포함하고 있으므로
        /// 이를 Filtering 조건을 걸어줌으로써 변경구분이 Delete일 때는 화면에서 보지 못하도록 함
        /// Filtering한 collection과 화면을 바인딩함
        /// </summary>
        public ICollectionView ProcessAttributeCollection
        {
            get
            {
                return _processAttributeCollection;
            }
            set
            {
                SetProperty(ref _processAttributeCollection, value, "ProcessAttributeCollection");
            }

        }
        /// <summary>
        /// Keeps a row in the attribute grid unless its Action is Delete. A row marked Delete stays
        /// in Entity.ProcessAttributeList so the save can send it, but it leaves the grid.
        /// </summary>
        private bool Filter(object processAttribute)
        {
            ManufacturingProcessAttribute attribute = processAttribute as ManufacturingProcessAttribute;
            if (attribute.Action == ListAction.Delete) return false;
            return true;
        }

        public ICollectionView ProcessQualityAttributeCollection
        {
            get
            {
                return _processQualityAttributeCollection;
            }
            set
            {
                SetProperty(ref _processQualityAttributeCollection, value, "ProcessQualityAttributeCollection");
            }
        }
        /// <summary>
        /// Same rule as Filter, for rows of the quality-attribute list.
        /// </summary>
        private bool QAFilter(object processQualityAttribute)
        {
            ManufacturingProcessQualityAttribute qualityAttribute = processQualityAttribute as ManufacturingProcessQualityAttribute;
            if (qualityAttribute.Action == ListAction.Delete) return false;
            return true;
        }
        #endregion

        /// <summary>
        /// Commands are wired and services stored; the "ProcessType" code group is loaded into
        /// ProcessTypeCodes here, once, before any navigation reaches this view model.
        /// </summary>
        public ManufacturingProcessDetailsViewModel(IManufacturingProcessService manufacturingProcessService, ILoginUser loginUser, IEventAggregator ea,
            IDialogService dialogService,
            ProcessAttributeCodes processAttributeCodes,
            ProcessTypeCodes processTypeCodes)
            : base(manufacturingProcessService, loginUser, ea)
        {
           
            NewQualityAttributeCommand = new DelegateCommand(OnNewQualityAttribute);
            DeleteQualityAttributeCommand = new DelegateCommand(OnDeleteQualityAttribute);
            RefreshQualityAttributeCommand = new DelegateCommand(OnRefreshQualityAttribute);

            _dialogService = dialogService;
            _processAttributeCodes = processAttributeCodes;

            _processTypeCodes = processTypeCodes;
            _processTypeCodes.GetAllCodes("ProcessType");
        }

        /// <summary>
        /// 유효한 Parameter들:
        /// "Command": New / Show / Edit / Save
        /// "CodeType": CodeType
        /// "HashCode": HashCode
        /// "EntityCount": 선택된 Entity수
        /// "ManufacturingProcessID" : _entity를 다시 얻을 때 필요
        /// c. New
        /// d. Edit
        /// e. Save
        ///   e.1. New: Create record
        ///   e.2. Update: Update record
        /// </summary>
        public void OnNavigatedTo(Prism.Regions.NavigationContext navigationContext)
        {
            // Command selects the branch of the switch below; a missing or unknown value matches
            // no case, so nothing on the screen changes.
            string command = navigationContext.Parameters.GetValue<string>("Command");
            _codeType = navigationContext.Parameters.GetValue<CodeType>("CodeType");
            // HashCode is not used here except to be passed back, unchanged, inside the update
            // event published after a save.
            int hashCode = navigationContext.Parameters.GetValue<int>("HashCode");
        
            // Stays -1 unless the Show branch reads a real ID from the parameters.
            int manufacturingProcessID = -1;
            switch (command)
            {
                // A fresh ManufacturingProcess is created and made editable. Its views are built
                // without the Delete filter or the sort that Show adds.
                case "New":
                    IsReadOnly = false;
                    Entity = new ManufacturingProcess();
                    // The change handler is attached before SetInitialization, so initialization
                    // can raise IsChanged; the reset below undoes that.
                    Entity.setEventHandler(this._propertyChangedEventHandler);
                    ProcessAttributeCollection = new CollectionViewSource
                    {
                        Source = Entity.ProcessAttributeList
                    }.View; ;
                    ProcessQualityAttributeCollection = new CollectionViewSource
                    {
                        Source = Entity.ProcessQualityAttributeList
                    }.View;

                    SetInitialization();

                    IsChanged = false;           //Property초기화시 IsChanged = true로 설정되기 때문에 default로 되돌림
                    break;
                case "Show":
                    int entityCount = navigationContext.Parameters.GetValue<int>("EntityCount");
                    // EntityCount 0 means nothing is selected in the list: Nothing is raised and
                    // the previous Entity and views are left untouched.
                    if (entityCount == 0)
                    {
                        Nothing = true;
                    }
                    else
                    {
                        manufacturingProcessID = navigationContext.Parameters.GetValue<int>("ManufacturingProcessID");

                        // The entity is fetched again from the service by ID, so the detail shows
                        // stored values and not an object handed over by the list.
                        Entity = _entityService.GetManufacturingProcessByID(manufacturingProcessID);
                        ProcessAttributeCollection = new CollectionViewSource
                        {
                            Source = Entity.ProcessAttributeList
                        }.View;
                        ProcessAttributeCollection.Filter = new Predicate<object>(Filter);
                        ProcessAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));

                        ProcessQualityAttributeCollection = new CollectionViewSource
                        {
                            Source = Entity.ProcessQualityAttributeList
                        }.View;
                        ProcessQualityAttributeCollection.Filter = new Predicate<object>(QAFilter);
                        ProcessQualityAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
                        // Unlike New, the handler is attached only after SetInitialization here.
                        SetInitialization();

                        Entity.setEventHandler(this._propertyChangedEventHandler);
                        Nothing = false;
                    }
                    // Show always ends read-only and with IsChanged false, whether an entity was
                    // found or not.
                    IsReadOnly = true;
                    IsChanged = false;
                    break;
                // Edit only unlocks the Entity already loaded; nothing is fetched, so edits go to
                // the object Show loaded.
                case "Edit":
                    IsReadOnly = false;
                    IsChanged = false;
                    break;
                case "Save":
                    // ID 0 marks a record not yet stored. The add call returns the new ID and 0
                    // from it is taken as failure: the screen stays editable and nothing is
                    // published. E.g. a return of 57 gives the entity ID 57, clears its marks and
                    // publishes NEW with 57.
                    if (_entity.ManufacturingProcessID == 0)
                    {
                        int manufacturingProcessIDAdded = _entityService.AddManufacturingProcess(_entity, _loginUser);

                        if (manufacturingProcessIDAdded != 0)
                        {
                            _entity.ManufacturingProcessID = manufacturingProcessIDAdded;

                            // Views are rebuilt with the Delete filter and the SortOrder sort, the
                            // same as on Show.
                            ProcessAttributeCollection = new CollectionViewSource
                            {
                                Source = Entity.ProcessAttributeList
                            }.View;
                            ProcessAttributeCollection.Filter = new Predicate<object>(Filter);
                            ProcessAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));

                            ProcessQualityAttributeCollection = new CollectionViewSource
                            {
                                Source = Entity.ProcessQualityAttributeList
                            }.View;
                            ProcessQualityAttributeCollection.Filter = new Predicate<object>(QAFilter);
                            ProcessQualityAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
                            // InitializeAction runs before SetInitialization and resets every mark
                            // to None, so ConfirmNavigationRequest finds nothing pending after the
                            // save.
                            InitializeAction();
                            SetInitialization();

                            IsReadOnly = true;
                            IsChanged = false;           //Property초기화시 IsChanged = true로 설정되기 때문에 default로 되돌림

                            // Published with "NEW", the new ID and the HashCode from the
                            // navigation parameters.
                            _eventAggregator.GetEvent<ManufacturingProcessUpdatedEvent>().Publish(new EventArgsStrInt("NEW", manufacturingProcessIDAdded, hashCode));
                        }
                    }
                    else
                    {
                        // The update takes the same path as a successful add: views rebuilt, marks
                        // cleared, screen locked, and "Update" published with the existing ID.
                        _entityService.UpdateManufacturingProcess(_entity, _loginUser);

                        ProcessAttributeCollection = new CollectionViewSource
                        {
                            Source = Entity.ProcessAttributeList
                        }.View;
                        ProcessAttributeCollection.Filter = new Predicate<object>(Filter);
                        ProcessAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));


                        ProcessQualityAttributeCollection = new CollectionViewSource
                        {
                            Source = Entity.ProcessQualityAttributeList
                        }.View;
                        ProcessQualityAttributeCollection.Filter = new Predicate<object>(QAFilter);
                        ProcessQualityAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
                        InitializeAction();
                        SetInitialization();

                        IsReadOnly = true;
                        IsChanged = false;           //Property초기화시 IsChanged = true로 설정되기 때문에 default로 되돌림

                        _eventAggregator.GetEvent<ManufacturingProcessUpdatedEvent>().Publish(new EventArgsStrInt("Update", _entity.ManufacturingProcessID, hashCode));
                    }
                    Nothing = false; //정상 결과 일 때만 Dtails에 나타나게 한다
                    break;
            }
        }

        #region OnXXX(신규,수정,삭제,갱신)
        /// <summary>
        /// Opens the attribute picker. Attributes already on the process (rows not marked Delete)
        /// go in as Filters. On OK, each picked attribute is matched by ExtraAttributeID against
        /// every row, including rows marked Delete, so picking a deleted attribute again revives
        /// that row and adds no duplicate. E.g. attribute 12 marked Delete and picked again goes
        /// back to None; attribute 15, absent, is added as Insert.
        /// </summary>
        protected sealed override void OnNew()
        {
            IDialogParameters para = new DialogParameters();

            // Rows marked Delete are left out of Filters, so the dialog offers them for picking
            // again.
            List<Core.Distribution.Models.ExtraAttribute> selectedList = Entity.ProcessAttributeList.Where((p) => p.Action != ListAction.Delete).Select(pa => pa.ExtraAttribute).ToList();
            para.Add("Filters", selectedList);

            // The result is handled only when the dialog returns OK; any other result leaves the
            // list unchanged.
            _dialogService.ShowDialog("ProcessAttributeDialog", para, (r) =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    IDialogParameters ret = r.Parameters;

                    // Creates the list when the entity has none, so the Add calls below have a
                    // target.
                    if (Entity.ProcessAttributeList == null) Entity.ProcessAttributeList = new System.Collections.ObjectModel.ObservableCollection<ManufacturingProcessAttribute>();
                    List<Core.Distribution.Models.ExtraAttribute> selectedExtraAttributeList = ret.GetValue<List<Core.Distribution.Models.ExtraAttribute>>("SelectedExtraAttributes");
                    foreach (Core.Distribution.Models.ExtraAttribute ea in selectedExtraAttributeList)
                    {
                        bool isExist = false;
                        // Every matching row is set to None, including one still in Insert
                        // state. A re-picked new row then counts as stored, and a later delete
                        // would only mark it Delete instead of removing it.
                        foreach (ManufacturingProcessAttribute mpa in Entity.ProcessAttributeList)
                        {
                            if (mpa.ExtraAttribute.ExtraAttributeID == ea.ExtraAttributeID)
                            {
                                isExist = true;
                                mpa.Action = ListAction.None;     //원래 Delete였을 것이니 이를 Normal로 변경
                            }
                        }
                        if (!isExist)
                        {
                            ManufacturingProcessAttribute mpa = new ManufacturingProcessAttribute { Action = ListAction.Insert, ExtraAttribute = ea };
                            Entity.ProcessAttributeList.Add(mpa);
                        }
                        isExist = false;
                    }

                    // SetInitialization walks the whole list, so the rows just added are marked
                    // initialized as well.
                    SetInitialization();

                    // Rebuilt with the Delete filter and the SortOrder sort, as on Show.
                    ProcessAttributeCollection = new CollectionViewSource
                    {
                        Source = Entity.ProcessAttributeList
                    }.View;
                    ProcessAttributeCollection.Filter = new Predicate<object>(Filter);
                    ProcessAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
                    OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));        //화면에 나타난 Attribute code들도 Refresh

                }
            }
            );
        }

        /// <summary>
        /// With no row selected, it only shows an information message. Otherwise it walks the list
        /// from the end, so removing an item does not shift indexes still to be visited. Stored
        /// rows (None or Update) are marked Delete and deselected; Insert rows are removed
        /// outright, since nothing is stored for them; rows already marked Delete are skipped. E.g.
        /// A None selected, B Insert selected, C None: A becomes Delete, B is removed, C stays.
        /// </summary>
        protected sealed override void OnDelete()
        {
            if (!Entity.ProcessAttributeList.Any(mt => mt.IsSelected))
            {
                IDialogParameters para = new DialogParameters();
                // The message text is taken from application resources under
                // "Information.NotSelected".
                string message = (string)(Application.Current.Resources["Information.NotSelected"]);
                para.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", para, r =>
                {
                });
            }
            else
            {
                for (int i = Entity.ProcessAttributeList.Count - 1; i >= 0; --i)
                {
                    ManufacturingProcessAttribute pa = Entity.ProcessAttributeList[i];
                    if (pa.IsSelected)
                    {
                        if (pa.Action == ListAction.None || pa.Action == ListAction.Update)
                        {
                            pa.Action = ListAction.Delete;          //기존에 저장되어 있는 것은 Delete로 표시
                            pa.IsSelected = false;
                        }
                        else if (pa.Action == ListAction.Insert)    //신규인 것은 그냥 지움
                        {
                            Entity.ProcessAttributeList.Remove(pa);
                        }
                    }
                }
                // The view is rebuilt with the Delete filter so rows marked Delete disappear from
                // the grid at once, and keeps the SortOrder sort.
                ProcessAttributeCollection = new CollectionViewSource
                {
                    Source = Entity.ProcessAttributeList
                }.View;
                ProcessAttributeCollection.Filter = new Predicate<object>(Filter);
                ProcessAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
            }
        }


        /// <summary>
        /// Re-runs the filter and sort of both existing views without rebuilding them, e.g. after
        /// marks changed in place.
        /// </summary>
        protected sealed override void OnRefresh()
        {
            ProcessAttributeCollection.Refresh();
            ProcessQualityAttributeCollection.Refresh();
        }

        #endregion

        #region QualityAttribute
        /// <summary>
        /// Works like OnNew, but on the quality-attribute list, through the same
        /// "ProcessAttributeDialog". Matching is again by ExtraAttributeID, and rows marked Delete
        /// are revived to None.
        /// </summary>
        private void OnNewQualityAttribute()
        {
            IDialogParameters para = new DialogParameters();

            List<Core.Distribution.Models.ExtraAttribute> selectedList = Entity.ProcessQualityAttributeList.Where((p) => p.Action != ListAction.Delete).Select(pa => pa.ExtraAttribute).ToList();
            para.Add("Filters", selectedList);

            _dialogService.ShowDialog("ProcessAttributeDialog", para, (r) =>
            {
                if (r.Result == ButtonResult.OK)
                {
                    IDialogParameters ret = r.Parameters;

                    // Creates the list when the entity has none, so the Add calls below have a
                    // target.
                    if (Entity.ProcessQualityAttributeList == null) Entity.ProcessQualityAttributeList = new System.Collections.ObjectModel.ObservableCollection<ManufacturingProcessQualityAttribute>();
                    List<Core.Distribution.Models.ExtraAttribute> selectedExtraAttributeList = ret.GetValue<List<Core.Distribution.Models.ExtraAttribute>>("SelectedExtraAttributes");
                    foreach (Core.Distribution.Models.ExtraAttribute ea in selectedExtraAttributeList)
                    {
                        bool isExist = false;
                        foreach (ManufacturingProcessQualityAttribute mpa in Entity.ProcessQualityAttributeList)
                        {
                            if (mpa.ExtraAttribute.ExtraAttributeID == ea.ExtraAttributeID)
                            {
                                isExist = true;
                                mpa.Action = ListAction.None;     //원래 Delete였을 것이니 이를 Normal로 변경
                            }
                        }
                        if (!isExist)
                        {
                            ManufacturingProcessQualityAttribute mpa = new ManufacturingProcessQualityAttribute { Action = ListAction.Insert, ExtraAttribute = ea };
                            Entity.ProcessQualityAttributeList.Add(mpa);
                        }
                        isExist = false;
                    }

                    SetInitialization();

                    // Rebuilt with QAFilter and the SortOrder sort, so revived and added rows
                    // appear in order.
                    ProcessQualityAttributeCollection = new CollectionViewSource
                    {
                        Source = Entity.ProcessQualityAttributeList
                    }.View;
                    ProcessQualityAttributeCollection.Filter = new Predicate<object>(QAFilter);
                    ProcessQualityAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
                    OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));        //화면에 나타난 Attribute code들도 Refresh

                }
            }
            );
        }

        /// <summary>
        /// Works like OnDelete on the quality-attribute list: stored rows are marked Delete, Insert
        /// rows are removed, and the loop runs backwards so removals do not skip rows.
        /// </summary>
        private void OnDeleteQualityAttribute()
        {
            if (!Entity.ProcessQualityAttributeList.Any(mt => mt.IsSelected))
            {
                IDialogParameters para = new DialogParameters();
                string message = (string)(Application.Current.Resources["Information.NotSelected"]);
                para.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", para, r =>
                {
                });
            }
            else
            {
                for (int i = Entity.ProcessQualityAttributeList.Count - 1; i >= 0; --i)
                {
                    ManufacturingProcessQualityAttribute pa = Entity.ProcessQualityAttributeList[i];
                    if (pa.IsSelected)
                    {
                        if (pa.Action == ListAction.None || pa.Action == ListAction.Update)
                        {
                            pa.Action = ListAction.Delete;
                            pa.IsSelected = false;
                        }
                        else if (pa.Action == ListAction.Insert)
                        {
                            Entity.ProcessQualityAttributeList.Remove(pa);
                        }
                    }
                }
                ProcessQualityAttributeCollection = new CollectionViewSource
                {
                    Source = Entity.ProcessQualityAttributeList
                }.View;
                ProcessQualityAttributeCollection.Filter = new Predicate<object>(QAFilter);
                ProcessQualityAttributeCollection.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// Re-runs the filter and sort on the existing quality-attribute view only.
        /// </summary>
        private void OnRefreshQualityAttribute()
        {
            ProcessQualityAttributeCollection.Refresh();
        }
        #endregion

        #region Update시 Action,IsInitialized설정
        /// <summary>
        /// Resets the Action of the entity and of every row in both lists to None. It is called
        /// only right after an add or update call, so from then on a mark means a change not yet
        /// stored.
        /// </summary>
        private void InitializeAction()
        {
            Entity.Action = ListAction.None;
            // ToList copies the item references into a list so ForEach can run; the rows changed
            // are the entity's own objects.
            Entity.ProcessAttributeList.ToList().ForEach(pa => pa.Action = ListAction.None);
            Entity.ProcessQualityAttributeList.ToList().ForEach(pa => pa.Action = ListAction.None);
        }

        /// <summary>
        /// Sets IsInitialized on the entity and on every row of both lists. It runs after each
        /// load, pick or save, so rows added since the last call are covered too.
        /// </summary>
        private void SetInitialization()
        {
            Entity.IsInitialized = true;
            Entity.ProcessAttributeList.ToList().ForEach(pa => pa.IsInitialized = true);
            Entity.ProcessQualityAttributeList.ToList().ForEach(pa => pa.IsInitialized = true);
        }
        #endregion

        #region 화면전환 승인/미승인 처리
        //위 OnNavigatedTo에서 콘텐츠 홈 변경요청을 받으면 다음 런칭되는 콘텐츠 홈이 변경 가능함을 알림
        public void ConfirmNavigationRequest(Prism.Regions.NavigationContext navigationContext, System.Action<bool> continuationCallback)
        {
            // Starts true, so navigation goes ahead unless a branch below turns it off.
            bool result = true;
            string command = navigationContext.Parameters.GetValue<string>("Command");

            // Pending work is IsChanged, or any Insert, Update or Delete mark on the entity or on
            // a row of either list. Pending work with any command but Save asks the user to
            // confirm. E.g. one attribute row marked Delete and command Show: the dialog opens,
            // and any answer but Yes keeps this screen.
            if ((IsChanged ||
                _entity != null && (_entity.Action == ListAction.Update || _entity.Action == ListAction.Insert || _entity.Action == ListAction.Delete) ||
                (_entity != null && _entity.ProcessAttributeList != null && _entity.ProcessAttributeList.Any(ct => ct.Action == ListAction.Update || ct.Action == ListAction.Insert || ct.Action == ListAction.Delete)) ||
                (_entity != null && _entity.ProcessQualityAttributeList != null && _entity.ProcessQualityAttributeList.Any(ct => ct.Action == ListAction.Update || ct.Action == ListAction.Insert || ct.Action == ListAction.Delete)))
                && !command.Equals("Save"))                                                                //Save label이 아닐 때
            {
                IDialogParameters para = new DialogParameters
                        {
                            { "Message", (string)(Application.Current.Resources["Question.ProceedEvenDataChanged"]) }
                        };
                // Prism's ShowDialog is modal, so this callback has set result before
                // continuationCallback is called below.
                _dialogService.ShowDialog("ConfirmationDialog", para, r =>
                {
                    if (r.Result != ButtonResult.Yes) result = false;         //true면 request 승인(default)
                });
            }
            else if (command.Equals("Save"))                                                                  //저장명령요청
            {
                // For Save, navigation is refused when ValidateProperties returns true, so the
                // Save branch of OnNavigatedTo runs only when it returns false.
                if (_entity.ValidateProperties())                                            //유효성 검증 실패시 이동 불가
                {
                    result = false;
                }
            }
            // Called once on every path; false cancels the navigation, and OnNavigatedTo is then
            // not run for it.
            continuationCallback(result);       //request 승인
        }
        #endregion

    }
}
