/*
 * Detail pane view model for one quality check list and its check points, driven by Prism region
 * navigation. Each navigation carries a "Command" of New, Show, Edit or Save, and OnNavigatedTo
 * acts on it. Before that, ConfirmNavigationRequest may ask whether to drop unsaved changes.
 * Points are edited in memory through their Action flag: OnNew adds picks as Insert or revives
 * Delete ones, OnDelete marks stored points Delete or drops Insert ones, and Filter hides Delete
 * items from the view. A save publishes QualityCheckListUpdatedEvent with the list id and the
 * sender's hash code.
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
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;


namespace BELTATRO.Module.Production.ViewModels
{
  public class QualityCheckListDetailsViewModel : ListDetailsViewModelBase<QualityCheckList, IQualityCheckListService>, INavigationAware, IConfirmNavigationRequest
  {
    private IDialogService _dialogService;

    public QualityCheckListDetailsViewModel(IQualityCheckListService qualityCheckListService, ILoginUser loginUser, IEventAggregator ea, IDialogService dialogService)
      : base(qualityCheckListService, loginUser, ea)
    {
      _dialogService = dialogService;
    }

    private ICollectionView _qualityCheckPointCollection;
    public ICollectionView QualityCheckPointCollection
    {
      get { return _qualityCheckPointCollection; }
      set { SetProperty(ref _qualityCheckPointCollection, value); }
    }

    /// <summary>
    /// Points pending deletion stay in QualityCheckPoints and are only hidden from the view.
    /// </summary>
    private bool Filter(object qualityCheckPointItem)
    {
      QualityCheckPoint qp = qualityCheckPointItem as QualityCheckPoint;
      if (qp.Action == ListAction.Delete) return false;
      return true;
    }

    /// <summary>
    /// Prism's ShowDialog is modal, so the callback sets result before continuationCallback runs,
    /// and any answer other than Yes cancels. Example: with IsChanged true and Command "Show", the
    /// dialog appears, and No gives false. For "Save", navigation goes on only when
    /// ValidateProperties returns false.
    /// </summary>
    public void ConfirmNavigationRequest(NavigationContext navigationContext, System.Action<bool> continuationCallback)
    {
      bool result = true;
      string cmd = navigationContext.Parameters.GetValue<string>("Command");

      if (IsChanged && !cmd.Equals("Save"))
      {
        IDialogParameters parameters = new DialogParameters();
        parameters.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);
        
        _dialogService.ShowDialog("ConfirmationDialog", parameters, delegate (IDialogResult r)
        {
          if (r.Result != ButtonResult.Yes) result = false;
        });
      }
      else if (cmd.Equals("Save"))
      {
        if (_entity.ValidateProperties())
        {
          result = false;
        }
      }

      continuationCallback.Invoke(result);
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
      string command = navigationContext.Parameters.GetValue<string>("Command");
      // The hash code is used only to tag the events published after a save.
      int hashCode = navigationContext.Parameters.GetValue<int>("HashCode");
      int qualityCheckListID = -1;

      switch (command)
      {
        case "New":
          IsReadOnly = false;
          Entity = new QualityCheckList();
          Entity.setEventHandler(_propertyChangedEventHandler);
          QualityCheckPointCollection = CollectionViewSource.GetDefaultView(Entity.QualityCheckPoints);

          IsChanged = false;
          return;

        case "Show":
          int entityCount = navigationContext.Parameters.GetValue<int>("EntityCount");
          // A count of 0 shows the empty state and leaves Entity as it was.
          if (entityCount == 0)
          {
            Nothing = true;
          }
          else
          {
            qualityCheckListID = navigationContext.Parameters.GetValue<int>("QualityCheckListID");

            Entity = _entityService.GetQualityCheckListByID(qualityCheckListID);
            Entity.setEventHandler(_propertyChangedEventHandler);
            Nothing = false;
            QualityCheckPointCollection = CollectionViewSource.GetDefaultView(Entity.QualityCheckPoints);
            QualityCheckPointCollection.Filter = new Predicate<object>(Filter);
          }
          IsReadOnly = true;
          IsChanged = false;
          return;

        case "Edit":
          IsReadOnly = false;
          IsChanged = false;
          return;

        case "Save":          
          // An id of 0 means the list has not been stored yet, so it is added. If
          // AddQualityCheckList returns 0, no id is set, no event is published, and the read-only
          // and changed flags are left as they were.
          if (_entity.QualityCheckListID == 0)
          {
            int newId = _entityService.AddQualityCheckList(_entity, _loginUser);

            if (newId != 0)
            {
              _entity.QualityCheckListID = newId;
              IsReadOnly = true;
              IsChanged = false;

              // publish (item added)
              _eventAggregator.GetEvent<QualityCheckListUpdatedEvent>().Publish(new BELTATRO.Core.Events.EventArgsStrInt("NEW", newId, hashCode));
            }
          }
          else
          {
            _entityService.UpdateQualityCheckList(_entity, _loginUser);
            IsReadOnly = true;
            IsChanged = false;

            // publish (item updated)
            _eventAggregator.GetEvent<QualityCheckListUpdatedEvent>().Publish(new BELTATRO.Core.Events.EventArgsStrInt("Update", _entity.QualityCheckListID, hashCode));
          }
          // GetDefaultView returns the cached view for the same collection object, so a Filter set
          // on it earlier stays in effect.
          QualityCheckPointCollection = CollectionViewSource.GetDefaultView(Entity.QualityCheckPoints);
          Nothing = false;
          return;
      }
    }

    /// <summary>
    /// The picker receives the non-deleted points as "Filters". On OK the picks are merged by
    /// QualityCheckPointID. Example: with A (None) and B (Delete) present, picking B and C turns B
    /// back to None and adds C as Insert.
    /// </summary>
    protected sealed override void OnNew()
    {
      IDialogParameters parameters = new DialogParameters();
      parameters.Add("Filters", Entity.QualityCheckPoints.Where(q => q.Action != ListAction.Delete).ToList());
      _dialogService.ShowDialog("QualityCheckPointListDialog", parameters, delegate (IDialogResult r)
      {
        if (r.Result == ButtonResult.OK)
        {
          if (Entity.QualityCheckPoints == null) Entity.QualityCheckPoints = new System.Collections.ObjectModel.ObservableCollection<QualityCheckPoint>();
          System.Collections.Generic.List<QualityCheckPoint> selectedItems = r.Parameters.GetValue<System.Collections.Generic.List<QualityCheckPoint>>("SelectedQualityCheckPoints");

          foreach (var item in selectedItems)
          {
            bool bExist = false;
            
            foreach (var pc in Entity.QualityCheckPoints)
            {
              // A re-picked point already present is not added again; one pending Delete is
              // revived (None), one pending Insert stays Insert.
              if (pc.QualityCheckPointID == item.QualityCheckPointID)
              {
                bExist = true;
                if (pc.Action == ListAction.Delete) pc.Action = ListAction.None;
              }
            }
            if (!bExist)
            {
              item.Action = ListAction.Insert;
              Entity.QualityCheckPoints.Add(item);
            }

            bExist = false;
          }
          // Replacing the collection sorts it by name; its new view gets the delete filter again.
          Entity.QualityCheckPoints = new System.Collections.ObjectModel.ObservableCollection<QualityCheckPoint>(
            Entity.QualityCheckPoints.OrderBy(q => q.QualityCheckPointName));
          QualityCheckPointCollection = CollectionViewSource.GetDefaultView(Entity.QualityCheckPoints);
          QualityCheckPointCollection.Filter = new Predicate<object>(Filter);

          OnPropertyChanged(new PropertyChangedEventArgs("DetailList"));
        }
      });
    }

    /// <summary>
    /// With nothing selected, only an information dialog appears. Otherwise each selected point is
    /// handled by its Action. A stored point (None) is marked Delete and unselected, so Filter
    /// hides it. A point added since loading (Insert) is removed from the collection. Selected
    /// points in other states stay as they are.
    /// </summary>
    protected sealed override void OnDelete()
    {
      // validation
      if (!Entity.QualityCheckPoints.Any(mt => mt.IsSelected))
      {
        IDialogParameters parameters = new DialogParameters();
        parameters.Add("Message", (string)Application.Current.Resources["Information.NotSelected"]);
        _dialogService.ShowDialog("InformationDialog", parameters, delegate (IDialogResult r)
        {

        });
        return;
      }
      else
      {
        // The loop runs over a copy, so removing items from QualityCheckPoints inside it does not
        // disturb the enumeration.
        foreach (var item in Entity.QualityCheckPoints.ToList())
        {
          if (item.IsSelected)
          {
            if (item.Action == ListAction.None)
            {
              item.Action = ListAction.Delete;
              item.IsSelected = false;
            }
            else if (item.Action == ListAction.Insert)
            {
              Entity.QualityCheckPoints.Remove(item);
            }
          }
        }
      }
      QualityCheckPointCollection = CollectionViewSource.GetDefaultView(Entity.QualityCheckPoints);
      QualityCheckPointCollection.Filter = new Predicate<object>(Filter);
    }

    /// <summary>
    /// Refresh re-runs Filter, so points whose Action changed are shown or hidden.
    /// </summary>
    protected sealed override void OnRefresh()
    {
      QualityCheckPointCollection.Refresh();
    }

    /// <summary>
    /// These explicit interface members forward to the base class members of the same name.
    /// </summary>
    bool INavigationAware.IsNavigationTarget(NavigationContext navigationContext) => base.IsNavigationTarget(navigationContext);
    void INavigationAware.OnNavigatedFrom(NavigationContext navigationContext) => base.OnNavigatedFrom(navigationContext);

  }
}
