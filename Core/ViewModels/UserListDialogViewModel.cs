/*
 * Fills a user picker with every user the service returns except those passed in, and on OK
 * returns the ticked ones. OnDialogOpened builds the list once, and CloseDialog reads the
 * IsSelected flags the check boxes set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;
using Prism.Services.Dialogs;

namespace BELTATRO.Core.ViewModels
{
    /// <summary>
    /// Lists the app users not in "Filters" (by AppUserID) with a check box each; OK returns the
    /// ticked ones as "Users" (List&lt;AppUser&gt;).
    /// </summary>
    public class UserListDialogViewModel : DataGridDialogViewModelBase<AppUser, IAppUserService>
    {
        public UserListDialogViewModel(IAppUserService appUserService)
            : base(appUserService)
        {
            Title = "Users";
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            _filterList = parameters.GetValue<List<AppUser>>("Filters") ?? new List<AppUser>();
            // Matches by AppUserID, so a filter entry that is a different object for the same user
            // still removes that user. A null Filters list removes none.
            EntityList = new ObservableCollection<AppUser>(_service.GetAppUsers().Where(u => !_filterList.Any(f => f.AppUserID == u.AppUserID)));
            NumberOfRows = "(" + _entityList.Count + ")";
        }

        protected override void CloseDialog(string parameter)
        {
            // Only "true" in any letter case confirms; null or any other value goes to the base
            // close.
            if (parameter?.ToLower() != "true")
            {
                base.CloseDialog(parameter);
                return;
            }
            IDialogParameters parameters = new DialogParameters();
            // With nothing ticked, OK still returns an empty list.
            parameters.Add("Users", _entityList.Where(u => u.IsSelected).ToList());
            RaiseRequestClose(new DialogResult(ButtonResult.OK, parameters));
        }
    }
}
