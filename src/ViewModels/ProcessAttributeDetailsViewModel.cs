/*
 * Backs a details view for one code and its list of translations, driven by Prism navigation whose
 * "Command" parameter selects New, Show, Edit or Save. Each translation row carries a ListAction
 * (None, Insert, Update, Delete) that records what must be written, and rows marked Delete stay in
 * the list but are hidden from CodeTranslationCollection by Filter. Show loads the code by ID and
 * resets all actions to None; Save adds or updates it through the service and publishes
 * ProcessAttributeUpdatedEvent. ConfirmNavigationRequest reads the same actions and IsChanged to
 * decide whether leaving needs the user's confirmation.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BELTATRO.Module.Production.ViewModels
{
    public class ProcessAttributeDetailsViewModel : ListDetailsViewModelBase<Code, ICodeService>, INavigationAware, IConfirmNavigationRequest
    {
        private readonly IDialogService _dialogService;

        private CultureCodes _cultureCodes;
        private ObservableCollection<CodeType> _secondaryCodeTypes;

        private bool _isNew;
        private ICollectionView _codeTranslationCollection;

        public CultureCodes Cultures
        {
            get { return _cultureCodes; }
            set { SetProperty(ref _cultureCodes, value); }
        }

        public ObservableCollection<CodeType> SecondaryCodeTypes
        {
            get { return _secondaryCodeTypes; }
            set { SetProperty(ref _secondaryCodeTypes, value); }
        }

        public bool IsNew
        {
            get { return _isNew; }
            set { SetProperty(ref _isNew, value); }
        }

        public ICollectionView CodeTranslationCollection
        {
            get { return _codeTranslationCollection; }
            set { SetProperty(ref _codeTranslationCollection, value); }
        }

        /// <summary>
        /// Only rows marked Delete are hidden; Insert, Update and None rows stay visible.
        /// </summary>
        private bool Filter(object codeTranslation)
        {
            CodeTranslation codeTrans = codeTranslation as CodeTranslation;
            if (codeTrans.Action == ListAction.Delete)
                return false;
            else
                return true;
        }

        public ProcessAttributeDetailsViewModel(ICodeService codeService, ILoginUser loginUser, IEventAggregator ea, 
            IDialogService dialogService, IPrivilegeService privilegeService, MenuLevelCodes menuLevelCodes, CultureCodes cultureCodes)
            : base(codeService, loginUser, ea)
        {
            _dialogService = dialogService;
            _cultureCodes = cultureCodes;
        }


        /// <summary>
        /// Appends a blank translation row marked Insert and rebinds the view so the new row
        /// appears.
        /// </summary>
        protected sealed override void OnNew()
        {
            _entity.CodeTranslationList.Add(new CodeTranslation { Action = ListAction.Insert });
            this.CodeTranslationCollection = CollectionViewSource.GetDefaultView(_entity.CodeTranslationList);
        }

        protected sealed override void OnDelete()
        {
            // With no row selected, only an information dialog is shown and the list is left as it
            // is.
            if(!_entity.CodeTranslationList.Any(mt => mt.IsSelected))
            {
                IDialogParameters informationParameters = new DialogParameters();
                string message = (string)Application.Current.Resources["Information.NotSelected"];
                informationParameters.Add("Message", message);
                _dialogService.ShowDialog("InformationDialog", informationParameters, r =>
                {
                }, "InformDialogWindow");
            }
            else
            {
                // Remove from collection when list action is create 
                foreach (CodeTranslation curr in _entity.CodeTranslationList.ToList())
                {
                    // Iterating a ToList copy lets rows be removed from the real collection during
                    // the loop; rows marked Insert have never been stored, so they are dropped
                    // outright.
                    if (curr.Action == ListAction.Insert && curr.IsSelected)
                    {
                        _entity.CodeTranslationList.Remove(curr);
                    }
                }

                // Change state to delete from unchanged for the case delete exit data to avoid violate unique key constraint
                foreach (CodeTranslation curr in _entity.CodeTranslationList)
                {
                    // For example, selected rows A (Insert), B (None) and C (Update) end with A
                    // removed and B and C marked Delete, unselected and hidden by the filter,
                    // while still present for the service to delete.
                    if (curr.IsSelected && (curr.Action == ListAction.None || curr.Action == ListAction.Update))
                    {
                        curr.Action = ListAction.Delete;
                        curr.IsSelected = false;
                    }
                }

                this.CodeTranslationCollection = CollectionViewSource.GetDefaultView(_entity.CodeTranslationList);
                // The filter is applied after rebinding so rows just marked Delete drop out of the
                // visible view.
                this.CodeTranslationCollection.Filter = Filter;
            }
        }
        protected sealed override void OnRefresh()
        {
            this.CodeTranslationCollection = CollectionViewSource.GetDefaultView(_entity.CodeTranslationList);
        }

        /// <summary>
        /// Setting IsInitialized on the code and on each translation follows the action reset, so
        /// the loaded state becomes the baseline.
        /// </summary>
        private void SetInitialization()
        {
            // A freshly loaded code and its translations are marked None, so
            // ConfirmNavigationRequest does not treat them as pending edits.
            _entity.Action = ListAction.None;
            _entity.IsInitialized = true;
            foreach (CodeTranslation translation in _entity.CodeTranslationList.ToList())
            {
                translation.Action = ListAction.None;
                translation.IsInitialized = true;
            }
        }

        /// <summary>
        /// IsNew is cleared on every navigation and set again only by the New command, so it is
        /// true only while a new code is being created.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            string command = navigationContext.Parameters.GetValue<string>("Command");

            _hashcode = navigationContext.Parameters.GetValue<int>("HashCode");

            CodeType codeType = navigationContext.Parameters.GetValue<CodeType>("CodeType");
            CodeType subCodeType = navigationContext.Parameters.GetValue<CodeType>("SubCodeType");

            int codeID = -1;
            IsNew = false;

            switch (command)
            {
                case "New":
                    IsReadOnly = false;
                    Entity = new Code();

                    _entity.CodeType = codeType;
                    _entity.SubCodeType = subCodeType;
                    _entity.setEventHandler(_propertyChangedEventHandler);

                    this.CodeTranslationCollection = CollectionViewSource.GetDefaultView(_entity.CodeTranslationList);

                    IsChanged = false;
                    IsNew = true;

                    break;

                case "Show":
                    // EntityCount 0 means there is no code to show, so only Nothing is set and the
                    // current entity is left in place.
                    if (navigationContext.Parameters.GetValue<int>("EntityCount") == 0)
                        Nothing = true;
                    else
                    {
                        codeID = navigationContext.Parameters.GetValue<int>("CodeID");
                        Entity = _entityService.GetCodeByID(codeID);

                        _entity.CodeType = codeType;
                        _entity.SubCodeType = subCodeType;
                        _entity.setEventHandler(_propertyChangedEventHandler);

                        this.CodeTranslationCollection = CollectionViewSource.GetDefaultView(_entity.CodeTranslationList);
                        this.CodeTranslationCollection.Filter = Filter;

                        Nothing = false;
                        SetInitialization();
                    }

                    // Every Show, with or without an entity, leaves the view read-only with no
                    // pending change.
                    IsReadOnly = true;
                    IsChanged = false;
                    break;

                // Edit only unlocks the current entity; nothing is reloaded.
                case "Edit":
                    IsReadOnly = false;
                    IsChanged = false;
                    break;

                case "Save":
                    // A CodeID of 0 marks a code that has not been stored yet, so it is added
                    // rather than updated.
                    if (_entity.CodeID == 0)
                    {
                        int id = _entityService.AddCode(_entity, _loginUser);
                        // An ID of 0 from AddCode leaves the view editable, IsChanged as it was
                        // and no event published.
                        if (id != 0)
                        {
                            _entity.CodeID = id;
                            IsReadOnly = true;
                            IsChanged = false;
                            // The event carries "NEW" or "Update", the code ID and the hash code
                            // received with this navigation.
                            _eventAggregator.GetEvent<ProcessAttributeUpdatedEvent>().Publish(new EventArgsStrInt("NEW", id, _hashcode));
                        }
                    }
                    else
                    {
                        _entityService.UpdateCode(_entity, _loginUser);

                        IsReadOnly = true;
                        IsChanged = false;
                        _eventAggregator.GetEvent<ProcessAttributeUpdatedEvent>().Publish(new EventArgsStrInt("Update", _entity.CodeID, _hashcode));
                    }

                    this.CodeTranslationCollection = CollectionViewSource.GetDefaultView(_entity.CodeTranslationList);

                    Nothing = false;

                    break;
            }
        }
        
        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            bool result = true;

            string command = navigationContext.Parameters.GetValue<string>("Command");
            // Pending work means IsChanged, or an Insert, Update or Delete action on the code or
            // on any translation; a Save command never triggers this prompt.
            if ((IsChanged 
                || (_entity != null && (_entity.Action == ListAction.Update || _entity.Action == ListAction.Insert || _entity.Action == ListAction.Delete))
                || (_entity != null && _entity.CodeTranslationList != null && _entity.CodeTranslationList.Any(ct => ct.Action == ListAction.Update || ct.Action == ListAction.Insert || ct.Action == ListAction.Delete)))
                && !command.Equals("Save"))
            {
                IDialogParameters confirmationParameters = new DialogParameters();

                confirmationParameters.Add("Message", (string)Application.Current.Resources["Question.ProceedEvenDataChanged"]);

                // The dialog is modal, so result is already decided when continuationCallback is
                // called below.
                _dialogService.ShowDialog("ConfirmationDialog", confirmationParameters, r =>
                {
                    if (r.Result != ButtonResult.Yes)
                        result = false;
                });
            }
            else if (command.Equals("Save"))
            {
                // Workaround to avoid 2 times validation on clicking save or cancel button on header which is resulting exception 
                if (_entity.ValidateProperties())
                {
                    result = false;
                }

            }
            // Passing false cancels the requested navigation, and passing true lets it proceed.
            continuationCallback(result);
        }

    }
}
