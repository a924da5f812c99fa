/*
 * Collects a new quality value type in a Prism dialog, checks it for duplicates and stores it
 * through the quality value service. OnDialogOpened stores the existing types passed in under
 * "QualityValueTypes", and OnSave compares against that list, so the dialog must be opened with
 * that parameter before saving. A successful save writes the returned ID into the object and
 * closes with OK. Duplicates found in the list or reported by the service keep the dialog open and
 * show a message.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
    public class NewQualityValueTypeDialogViewModel : BindableBase, IDialogAware
    {
        #region Fields
        /// <summary>
        /// Created up front so the bound form has an object to edit, and later the same object goes
        /// back to the caller.
        /// </summary>
        private QualityValueType _newQualityValueType = new QualityValueType();
        private ObservableCollection<QualityValueType> _qualityValueTypes;
        private IQualityValueService _qualityValueService;
        private ILoginUser _loginUser;
        private string _title;
        private string _message;
        #endregion

        public event Action<IDialogResult> RequestClose;

        #region Commands
        public DelegateCommand SaveCommand { get; private set; }
        #endregion

        #region Constructor
        public NewQualityValueTypeDialogViewModel(IQualityValueService qualityValueService, ILoginUser loginUser)
        {
            Title = (string)Application.Current.Resources["Title.QualityValueType"];

            SaveCommand = new DelegateCommand(OnSave);
            _qualityValueService = qualityValueService;
            _loginUser = loginUser;
        }
        #endregion

        #region Public Method
        public void RaiseRequestClose(IDialogResult dialogResult)
        {
            // With no subscriber the dialog simply stays open.
            RequestClose?.Invoke(dialogResult);
        }
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnSave()
        {
            // A true result from ValidateProperties ends the save, with nothing compared or
            // stored.
            if (_newQualityValueType.ValidateProperties()) return;

            // A match on either the name or the description counts as a duplicate; string.Equals
            // here is case-sensitive, so "Width" and "width" do not match.
            var duplicated = _qualityValueTypes.ToList().Any(qvt => qvt.QualityValueTypeName.Equals(_newQualityValueType.QualityValueTypeName) ||
            qvt.QualityValueTypeDescription.Equals(_newQualityValueType.QualityValueTypeDescription));

            if (!duplicated)
            {
                var newQualityValueTypeID = _qualityValueService.AddQualityValueType(_newQualityValueType, _loginUser);

                // A returned ID of 0 means the database already holds the name or description:
                // the dialog stays open with the duplicate message.
                if (newQualityValueTypeID != 0) _newQualityValueType.QualityValueTypeID = newQualityValueTypeID;
                else { Message = (string)Application.Current.Resources["CodeType.Duplicated"]; return; }
                // Reached only after the service returned a nonzero ID.
                CloseDialog("true");
            }
            else
            {
                Message = (string)Application.Current.Resources["CodeType.Duplicated"];
            }
        }

        public void CloseDialog(string parameter)
        {
            ButtonResult result = ButtonResult.None;
            // The edited object is always added, so even a Cancel result carries it.
            IDialogParameters dialogParameters = new DialogParameters();
            dialogParameters.Add("NewQualityValueType", _newQualityValueType);
            // The text is lowercased first, so "True" gives OK; null or any other text gives
            // Cancel.
            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;
            }
            else
                result = ButtonResult.Cancel;

            RaiseRequestClose(new DialogResult(result, dialogParameters));
        }

        public virtual void OnDialogClosed()
        {
            
        }
        #endregion

        #region Property
        public QualityValueType NewQualityValueType
        {
            get { return _newQualityValueType; }
            set { SetProperty(ref _newQualityValueType, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }
        #endregion

        public void OnDialogOpened(IDialogParameters parameters)
        {
            _qualityValueTypes = parameters.GetValue<ObservableCollection<QualityValueType>>("QualityValueTypes");
        }
    }
}
