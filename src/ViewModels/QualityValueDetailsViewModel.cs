/*
 * Shows and edits one quality value and its translation rows in a details region, driven by Prism
 * navigation requests whose "Command" parameter selects New, Show, Edit or Save. Show loads the
 * entity through the service. Save writes it back and then publishes QualityValueUpdatedEvent with
 * the hash code received in the request. Each translation row carries a ListAction that records
 * pending insert, update or delete work, and a filter on the collection view hides rows marked
 * Delete while they stay in the underlying list. ConfirmNavigationRequest runs before each
 * navigation and can veto it when changes are pending or when a Save request is refused.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BELTATRO.Core;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Common;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace BELTATRO.Module.Production.ViewModels
{
    public class QualityValueDetailsViewModel : ListDetailsViewModelBase<QualityValue, IQualityValueService>, INavigationAware, IConfirmNavigationRequest
    {
        #region Field
        private IDialogService _dialogService;
        private CultureCodes _cultureCodes;
        /// <summary>
        /// Set to false at the start of every navigation and set to true only by the New command.
        /// </summary>
        private bool _isNew;

        /// <summary>
        /// Default view over the current entity's translation list. It is reassigned whenever the
        /// entity or its list is replaced, so bindings follow the current list.
        /// </summary>
        private ICollectionView _qualityValueTranslationCollection;
        #endregion

        #region Property
        public CultureCodes Cultures
        {
            get { return _cultureCodes; }
            set { SetProperty(ref _cultureCodes, value); }
        }

        public bool IsNew
        {
            get { return _isNew; }
            set { SetProperty(ref _isNew, value); }
        }

        public ICollectionView QualityValueTranslationCollection
        {
            get { return _qualityValueTranslationCollection; }
            set { SetProperty(ref _qualityValueTranslationCollection, value); }
        }
        #endregion

        #region Method
        /// <summary>
        /// Collection-view predicate. Rows marked Delete are hidden from the view but stay in
        /// QualityValueTranslationList, so they are still part of the entity handed to the service
        /// on Save.
        /// </summary>
        private bool Filter(object qualityValueTranslation)
        {
            QualityValueTranslation t = qualityValueTranslation as QualityValueTranslation;

            if (t.Action == ListAction.Delete)
                return false;
            else
                return true;
        }
        #endregion

        #region Constructor
        public QualityValueDetailsViewModel(IQualityValueService qualityValueService, ILoginUser loginUser, IEventAggregator ea, IDialogService dialogService, CultureCodes cultureCodes)
            : base(qualityValueService, loginUser, ea)
        {
            _dialogService = dialogService;
            _cultureCodes = cultureCodes;
        }
        #endregion

        #region Overrided Method
        protected sealed override void OnNew()
        {
            // A blank row marked Insert. OnDelete removes such rows outright instead of marking
            // them.
            _entity.QualityValueTranslationList.Add(new QualityValueTranslation { Action = ListAction.Insert });

            QualityValueTranslationCollection = CollectionViewSource.GetDefaultView(_entity.QualityValueTranslationList);
        }

        protected sealed override void OnDelete()
        {
            //check whether deletion candidate is selected or not
            //if none selected, an error message will displayed and this function will be terminated.
            if (!_entity.QualityValueTranslationList.Any(mt => mt.IsSelected == true))
            {

                IDialogParameters p = new DialogParameters();
                p.Add(Constants.Message, Application.Current.Resources["Information.NotSelected"] as string);
                _dialogService.ShowDialog(Constants.InformationDialog, p, r =>
                {
                }
                , "InformDialogWindow");
            }
            else
            {
                //delete items which have "new" action
                foreach (QualityValueTranslation t in _entity.QualityValueTranslationList.ToList())
                {
                    // The loop walks a ToList copy, so removing from the real list here does not
                    // break the enumeration. Unsaved rows have nothing stored to delete, so they
                    // are dropped rather than marked.
                    if (t.Action == ListAction.Insert && t.IsSelected == true)
                    {
                        _entity.QualityValueTranslationList.Remove(t);
                    }
                }

                //change states of items which have been registered in DB.
                foreach (QualityValueTranslation t in _entity.QualityValueTranslationList)
                {
                    if (t.IsSelected == true)
                    {
                        // Only stored rows (None or Update) are marked Delete, and they are
                        // deselected so a later delete skips them. Example: with one selected
                        // Insert row and one selected None row, the first leaves the list and the
                        // second stays in it as Delete, so the view shows neither.
                        if (t.Action == ListAction.None || t.Action == ListAction.Update)
                        {
                            t.Action = ListAction.Delete;
                            t.IsSelected = false;
                        }
                    }
                }

                QualityValueTranslationCollection = CollectionViewSource.GetDefaultView(_entity.QualityValueTranslationList);
                // Reapplying the filter makes the rows just marked Delete disappear from the view.
                QualityValueTranslationCollection.Filter = new Predicate<object>(Filter);
            }
        }

        protected sealed override void OnRefresh()
        {
            QualityValueTranslationCollection = CollectionViewSource.GetDefaultView(_entity.QualityValueTranslationList);
        }

        private void SetInitialization()
        {
            // Resetting every Action to None clears the pending-change markers that
            // ConfirmNavigationRequest checks, so a freshly loaded or just saved entity does not
            // trigger the unsaved-changes prompt.
            _entity.Action = ListAction.None;
            _entity.IsInitialized = true;

            foreach (var t in _entity.QualityValueTranslationList.ToList())
            {
                t.Action = ListAction.None;
                t.IsInitialized = true;
            }
        }

        /// <summary>
        /// Dispatches on the "Command" parameter. A command matching no case leaves everything
        /// unchanged except IsNew and the stored hash code.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var action = navigationContext.Parameters.GetValue<string>("Command");
            // Kept so the Save branch can pass the sender's hash code back in
            // QualityValueUpdatedEvent.
            _hashcode = navigationContext.Parameters.GetValue<int>(Constants.HashCode);
            QualityValueType qualityValueType = navigationContext.Parameters.GetValue<QualityValueType>(Constants.QualityValueType);

            int qualityValueID = -1;

            IsNew = false;

            switch (action)
            {
                case "New":
                    IsReadOnly = false;
                    Entity = new QualityValue();
                    Entity.QualityValueType = qualityValueType;
                    // The base class's change handler is attached to the new entity, and IsChanged
                    // is cleared afterwards so any change recorded during setup is discarded.
                    Entity.setEventHandler(_propertyChangedEventHandler);
                    QualityValueTranslationCollection = CollectionViewSource.GetDefaultView(Entity.QualityValueTranslationList);

                    IsChanged = false;
                    IsNew = true;
                    break;
                case Constants.Show:
                    // An EntityCount of 0 means the list has nothing to show. Only Nothing is set,
                    // and the previous entity stays in place.
                    if (navigationContext.Parameters.GetValue<int>(Constants.EntityCount) == 0)
                    {
                        Nothing = true;
                    }
                    else
                    {
                        qualityValueID = navigationContext.Parameters.GetValue<int>(Constants.QualityValueID);
                        Entity = _entityService.GetQualityValueByID(qualityValueID);
                        Entity.QualityValueType = qualityValueType;
                        Entity.setEventHandler(_propertyChangedEventHandler);
                        QualityValueTranslationCollection = CollectionViewSource.GetDefaultView(Entity.QualityValueTranslationList);
                        // Loaded entities get the Delete filter at once. For a New entity it is
                        // first set by OnDelete.
                        QualityValueTranslationCollection.Filter = new Predicate<object>(Filter);
                        Nothing = false;

                        SetInitialization();
                    }
                    IsReadOnly = true;
                    IsChanged = false;
                    break;
                // Edit keeps the current entity and only unlocks it for changes.
                case "Edit":
                    IsReadOnly = false;
                    IsChanged = false;
                    break;
                case Constants.Save:
                    // An ID of 0 marks an entity that was never stored, so it is inserted.
                    // Otherwise it is updated.
                    if (_entity.QualityValueID == 0)
                    {
                        int newQualityValueID = _entityService.AddQualityValue(_entity, _loginUser);
                        // A returned ID of 0 counts as a failed insert: the view stays editable
                        // and no event is published.
                        if (newQualityValueID != 0)
                        {
                            _entity.QualityValueID = newQualityValueID;
                            IsReadOnly = true;
                            IsChanged = false;

                            _eventAggregator.GetEvent<QualityValueUpdatedEvent>().Publish(new EventArgsStrInt("NEW", newQualityValueID, _hashcode));
                        }
                    }
                    else
                    {
                        _entityService.UpdateQualityValue(_entity, _loginUser);
                        IsReadOnly = true;
                        IsChanged = false;

                        _eventAggregator.GetEvent<QualityValueUpdatedEvent>().Publish(new EventArgsStrInt("Update", _entity.QualityValueID, _hashcode));
                    }
                    // Rebuilding the view and clearing the Action markers happen after both the
                    // insert branch and the update branch.
                    QualityValueTranslationCollection = CollectionViewSource.GetDefaultView(Entity.QualityValueTranslationList);
                    SetInitialization();
                    Nothing = false;
                    break;
            }
        }

        /// <summary>
        /// Prism calls this before navigating. Passing false to continuationCallback cancels the
        /// navigation, so the matching OnNavigatedTo branch never runs.
        /// </summary>
        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            bool result = true;
            var action = navigationContext.Parameters.GetValue<string>("Command");
            // Pending work means the IsChanged flag, or an Insert, Update or Delete marker on the
            // entity or on any translation row. A Save request skips the prompt.
            if ((IsChanged ||
                (Entity != null && (Entity.Action == ListAction.Delete || Entity.Action == ListAction.Insert || Entity.Action == ListAction.Update)) ||
                (Entity != null && Entity.QualityValueTranslationList != null &&
                    (Entity.QualityValueTranslationList.Any(ct => ct.Action == ListAction.Insert || ct.Action == ListAction.Update || ct.Action == ListAction.Delete) == true)
                )
              ) && !action.Equals("Save"))
            {
                IDialogParameters p = new DialogParameters();
                p.Add(Constants.Message, Application.Current.Resources["Question.ProceedEvenDataChanged"] as string);

                // ShowDialog is modal, so the callback has set result before continuationCallback
                // runs below. Any answer other than Yes cancels the navigation.
                _dialogService.ShowDialog(Constants.ConfirmationDialog, p, r =>
                {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                }
                );
            }
            else if (action.Equals("Save"))
            {
                // A true return from ValidateProperties vetoes the Save navigation, so nothing is
                // written.
                if (_entity.ValidateProperties())
                {
                    result = false;
                }
            }

            continuationCallback(result);
        }
        #endregion
    }
}
