/*
 * Master list of quality check lists that drives the QualityCheckListDetails region. Each action
 * (select, new, edit, save, cancel, delete) becomes a RequestNavigate to the details view with a
 * "Command" parameter and this instance's hash code, and the details view does the work.
 * GetEntitiesByName reloads the list using the search text and ChkDelete, updates the row count
 * and chooses the selection. The constructor subscribes OnUpdate to QualityCheckListUpdatedEvent,
 * the event the details view publishes after a save.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using BELTATRO.Module.Production.Views;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
  public class QualityCheckListListViewModel : ListBoxViewModelBase<QualityCheckList, IQualityCheckListService>
  {
    private IDialogService _dialogService;
    /// <summary>
    /// Passed with the search text to GetQualityCheckLists; OnChecked reloads the list with it.
    /// </summary>
    private bool _chkDelete;

    public bool ChkDelete
    {
      get { return _chkDelete; }
      set { SetProperty(ref _chkDelete, value); }
    }

    public QualityCheckListListViewModel(IEventAggregator eventAggregator, IQualityCheckListService qualityCheckListService,
                                         IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService) :
                                         base(eventAggregator, qualityCheckListService, regionManager, loginUser)
    {
      _dialogService = dialogService;
      eventAggregator.GetEvent<QualityCheckListUpdatedEvent>().Subscribe(OnUpdate);
    }

    protected sealed override void OnLoad()
    {
      // Loads data while the list is still empty; the details view is registered only on the first
      // load (no query has set NumberOfRows yet).
      if (_entityList.Count == 0)
      {
        if (NumberOfRows == null) _regionManager.RegisterViewWithRegion("QualityCheckListDetails", typeof(QualityCheckListDetails));

        GetEntitiesByName();

        // Show with an EntityCount of 0 puts the details view into its empty state.
        if (_entityList.Count == 0) // no data                  
        {
          NavigationParameters parameters = new NavigationParameters();
          parameters.Add("Command", "Show");
          parameters.Add("EntityCount", 0);
          parameters.Add("HashCode", this.GetHashCode());

          _regionManager.RequestNavigate("QualityCheckListDetails", "QualityCheckListDetails", selectionNavigationCallback, parameters);
        }
      }
    }
    protected sealed override void OnSearchTextChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only changes to SearchText reload the list.
      if (e != null && string.Equals(e.PropertyName, "SearchText", System.StringComparison.Ordinal))
      {
        GetEntitiesByName();
      }
    }
    protected sealed override void OnSelectionChanged()
    {
      // A non-empty _status skips the details navigation for one selection change and is then
      // reset to empty.
      if (_selectedEntity != null && _status == "")
      {
        NavigationParameters p = new NavigationParameters();
        p.Add("Command", "Show");
        p.Add("EntityCount", 1);
        p.Add("QualityCheckListID", _selectedEntity.QualityCheckListID);
        p.Add("HashCode", this.GetHashCode());

        _regionManager.RequestNavigate("QualityCheckListDetails", "QualityCheckListDetails", selectionNavigationCallback, p);
      }
      if (_status != "") _status = "";
    }
    protected sealed override void OnEdit()
    {
      // Edit does nothing without a selection; IsEditable is set and the details view is unlocked.
      if (_selectedEntity != null)
      {
        IsEditable = true;
        NavigationParameters p = new NavigationParameters();
        p.Add("Command", "Edit");
        p.Add("QualityCheckListID", _selectedEntity.QualityCheckListID);
        p.Add("HashCode", this.GetHashCode());

        _regionManager.RequestNavigate("QualityCheckListDetails", "QualityCheckListDetails", p);
      }
    }

    /// <summary>
    /// The details view decides between adding and updating by the entity's id.
    /// </summary>
    protected sealed override void OnSave()
    {
      IsEditable = false;
      NavigationParameters p = new NavigationParameters();
      p.Add("Command", "Save");
      p.Add("HashCode", this.GetHashCode());

      _regionManager.RequestNavigate("QualityCheckListDetails", "QualityCheckListDetails", saveNavigationCallback, p);
    }

    /// <summary>
    /// Cancel shows the stored list again, which discards edits in the details view. With an empty
    /// list it sends EntityCount 0. Otherwise, when nothing is selected, it falls back to
    /// _previousEntity. If _previousEntity is null, neither an id nor a count is sent.
    /// </summary>
    protected sealed override void OnCancel()
    {
      IsEditable = true;
      NavigationParameters p = new NavigationParameters();
      p.Add("Command", "Show");

      if (_entityList.Count == 0) p.Add("EntityCount", 0);
      else
      {
        if (_previousEntity != null)
        {
          if (_selectedEntity == null) _selectedEntity = _previousEntity;
          p.Add("QualityCheckListID", _selectedEntity.QualityCheckListID);
          p.Add("EntityCount", 1);
        }
      }
      p.Add("HashCode", this.GetHashCode());

      _regionManager.RequestNavigate("QualityCheckListDetails", "QualityCheckListDetails", selectionNavigationCallback, p);
    }

    protected sealed override void OnNew()
    {
      // Kept so that Cancel can return to the list selected before New.
      _previousEntity = _selectedEntity;

      NavigationParameters parameters = new NavigationParameters();
      parameters.Add("Command", "New");
      parameters.Add("HashCode", this.GetHashCode());

      _regionManager.RequestNavigate("QualityCheckListDetails", "QualityCheckListDetails", newNavigationCallback, parameters);
    }

    protected sealed override void OnDelete()
    {
      if (_selectedEntity == null) return;
      // confirmation
      bool result = true;
      IDialogParameters parameters = new DialogParameters();
      string message = string.Format((string)Application.Current.Resources["Question.DeletionConfirmation"], _selectedEntity.QualityCheckListName);
      parameters.Add("Message", message);
      // The confirmation callback runs before ShowDialog returns, so result is set before it is
      // checked. Only Yes deletes; closing the window gives None.
      _dialogService.ShowDialog("ConfirmationDialog", parameters, delegate (IDialogResult r)
      {
        if (r.Result != ButtonResult.Yes) result = false;
      });
      if (!result) return;

      IsEditable = false;
      NavigationParameters p = new NavigationParameters();

      p.Add("Command", "Show");
      p.Add("QualityCheckListID", _selectedEntity.QualityCheckListID);
      p.Add("HashCode", this.GetHashCode());

      _regionManager.RequestNavigate("QualityCheckListDetails", "QualityCheckListDetails", selectionNavigationCallback, p);

      // the index of the item being deleted in the list 
      int nIndex = _entityList.IndexOf(_selectedEntity);
      if (_entityList.Count == 1) nIndex = -1; // list empty
      else if (_entityList.Count > 1 && nIndex != 0) nIndex--; // if it's not the first, reduce the index

      _service.DeleteQualityCheckList(_selectedEntity.QualityCheckListID);
      GetEntitiesByName();

      if (nIndex >= 0) SelectedEntity = _entityList[nIndex];
      else SelectedEntity = null;
    }

    protected sealed override void OnRefresh()
    {
      GetEntitiesByName();

      IsChanged = false;
    }

    /// <summary>
    /// A new collection replaces EntityList on each call. The selection changes only when the list
    /// is non-empty and either nothing is selected or the selection differs from _previousEntity. A
    /// non-zero _updatedID selects that id once and is then cleared, and FirstOrDefault gives null
    /// if the id is absent. Otherwise the first item is selected.
    /// </summary>
    protected sealed override void GetEntitiesByName()
    {
      EntityList = new System.Collections.ObjectModel.ObservableCollection<QualityCheckList>(_service.GetQualityCheckLists(_searchText, _chkDelete));

      // The count is shown in parentheses, for example "(3)".
      NumberOfRows = "(" + _entityList.Count.ToString() + ")";

      // Select last selected or the first item
      if (_entityList.Count >= 1 && (_selectedEntity == null || _selectedEntity != _previousEntity))
        if (_updatedID == 0)
        {
          SelectedEntity = _entityList[0];
          _previousEntity = _selectedEntity;
        }
        else
        {
          SelectedEntity = _entityList.Where(x => x.QualityCheckListID == _updatedID).FirstOrDefault();
          _previousEntity = _selectedEntity;
          _updatedID = 0;
        }
    }

    public void OnChecked(object sender, RoutedEventArgs e)
    {
      GetEntitiesByName();
    }
  }
}
