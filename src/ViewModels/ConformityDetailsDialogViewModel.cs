/*
 * Edits the nonconformity rows of one production order in a dialog: the order id and the opener's
 * hash arrive as dialog parameters, the order and its rows come from the conformity service, and
 * rows are added, flagged for deletion or saved behind confirmation dialogs. Each row's ListAction
 * tells the service what to do with it, and every reload resets all actions to None. After a save
 * the view model publishes ConformityUpdatedEvent with the order id and the opener's hash.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace BELTATRO.Module.Production.ViewModels
{
	/// <summary>
	/// Detail dialog for one production order's nonconformity rows; the entity is reloaded from the
	/// service after every save or delete, so row actions restart at None.
	/// </summary>
	public class ConformityDetailsDialogViewModel : DetailDialogViewModelBase<SalesProduction, IConformityService>
	{
		/// <summary>
		/// Set only in OnDialogOpened when the parameters contain SalesProductionID; otherwise
		/// GetEntity queries with 0.
		/// </summary>
		private int _salesProductionID;
		private OccurrenceTypeCodes _occurrenceTypeCodes;
		private DefectiveTypeCodes _defectiveTypeCodes;
		private DisposalRecordCodes _disposalRecordCodes;
		private DefectiveReasonCodes _defectiveReasonCodes;
		private Conformity _selectedConformity;
		private ILoginUser _loginUser;
		private ICollectionView _defectiveReasonCollection;
		public OccurrenceTypeCodes OccurrenceTypeCodes
		{
			get { return _occurrenceTypeCodes; }
			set { SetProperty(ref _occurrenceTypeCodes, value); }
		}

		public DefectiveTypeCodes DefectiveTypeCodes
		{
			get { return _defectiveTypeCodes; }
			set { SetProperty(ref _defectiveTypeCodes, value); }
		}
		public DisposalRecordCodes DisposalRecordCodes
		{
			get { return _disposalRecordCodes; }
			set { SetProperty(ref _disposalRecordCodes, value); }
		}
		public DefectiveReasonCodes DefectiveReasonCodes
		{
			get { return _defectiveReasonCodes; }
			set { SetProperty(ref _defectiveReasonCodes, value); }
		}

		public Conformity SelectedConformity
		{
			get { return _selectedConformity; }
			set { SetProperty(ref _selectedConformity, value); }
		}
		IDialogService _dialogService;
		IEventAggregator _eventAggregator;
		/// <summary>
		/// Hash received from the opener and sent back unchanged in ConformityUpdatedEvent after a
		/// save.
		/// </summary>
		int _hashcode;

		public DelegateCommand AddRowCommand { get; private set; }
		public DelegateCommand RemoveRowCommand { get; private set; }
		public DelegateCommand SaveCommand { get; private set; }

		public ICollectionView DefectiveReasonCollection
		{
			get { return _defectiveReasonCollection; }
			set { SetProperty(ref _defectiveReasonCollection, value); }
		}
		/// <summary>
		/// Keeps a reason code when its SubCodeTypeID equals the CodeTypeID of the selected row's
		/// defective type: with a type whose CodeTypeID is 3, only reason codes with SubCodeTypeID
		/// 3 pass. Needs SelectedConformity and its DefectiveType set.
		/// </summary>
		private bool DefectiveReasonFilter(object item)
		{
			var code = item as Code;

			if (code.SubCodeTypeID == SelectedConformity.DefectiveType.CodeTypeID) return true;
			else return false;

		}

		public ConformityDetailsDialogViewModel(IConformityService conformityService, ILoginUser loginUser, OccurrenceTypeCodes occurrenceTypeCodes,
			DefectiveTypeCodes defectiveTypeCodes, DisposalRecordCodes disposalRecordCodes, DefectiveReasonCodes defectiveReasonCodes, IAppUserService appUserService, IDialogService dialogService, IEventAggregator ea)
			: base(conformityService)
		{
			_loginUser = loginUser;
			_occurrenceTypeCodes = occurrenceTypeCodes;
			_defectiveTypeCodes = defectiveTypeCodes;
			_disposalRecordCodes = disposalRecordCodes;
			_defectiveReasonCodes = defectiveReasonCodes;


			AddRowCommand = new DelegateCommand(OnAddRow);
			RemoveRowCommand = new DelegateCommand(OnRemoveRow);
			SaveCommand = new DelegateCommand(OnSave);

			_dialogService = dialogService;
			_eventAggregator = ea;
		}

		protected sealed override void OnLoad()
		{
			GetEntity();
		}

		private void OnAddRow()
		{
			// New rows are stamped with the current time and the logged-in user's name, and marked
			// Insert so save and remove can tell them apart.
			Entity.ConformityList.Add(new Conformity() { ConformityDate = DateTime.Now, WorkerName = _loginUser.Name, Action = ListAction.Insert });
		}
		private void OnRemoveRow()
		{
			bool isDeleteOrUpdateMode = false;
			// The flagged rows with their former actions, restored when the deletion is not confirmed.
			var flagged = new System.Collections.Generic.Dictionary<Conformity, ListAction>();
			if (Entity.ConformityList != null)
			{
				// Walks backward so RemoveAt does not shift rows not yet visited. Selected Insert
				// rows are dropped at once without asking, None and Update rows are flagged
				// Delete, and rows already Delete are left alone.
				for (int i = Entity.ConformityList.Count - 1; i >= 0; i--)
				{
					if (Entity.ConformityList[i].IsSelected)
					{
						if (Entity.ConformityList[i].Action == ListAction.Insert)
						{
							Entity.ConformityList.RemoveAt(i);
						}
						else if (Entity.ConformityList[i].Action == ListAction.Update || Entity.ConformityList[i].Action == ListAction.None)
						{
							flagged[Entity.ConformityList[i]] = Entity.ConformityList[i].Action;
							Entity.ConformityList[i].Action = ListAction.Delete;
							isDeleteOrUpdateMode = true;
						}
					}
				}
			}
			// The confirmation appears only when a loaded row was flagged; removing only new rows
			// needs none.
			if (isDeleteOrUpdateMode) 
			{
				var dp = new DialogParameters();
				dp.Add("Message", "삭제하시겠습니까?");
				_dialogService.ShowDialog("ConfirmationDialog", dp, r => 
				{
					// Unless Yes, the rows get their former actions back, so a later save or delete
					// keeps them.
					if (r.Result != ButtonResult.Yes)
					{
						foreach (var f in flagged) f.Key.Action = f.Value;
						return;
					}
					// The whole list goes to the service with its Delete flags; the reload after
					// it also drops unsaved Insert and Update rows.
					_service.DeleteConformity(Entity.ConformityList);
					dp = new DialogParameters();
					dp.Add("Message", "삭제하였습니다.");
					_dialogService.ShowDialog("InformationDialog", dp, null);
					GetEntity();
				});
				
			}
		}
		/// <summary>
		/// Replaces Entity with a fresh copy from the service and resets its change state, so
		/// _salesProductionID must already be set.
		/// </summary>
		private void GetEntity()
		{
			Entity = _service.GetConformities(_salesProductionID);
			SetInitialization();
		}

		private void OnSave()
		{
			// Nothing to save unless at least one row is Insert or Update.
			if (!ChkSave()) { return; }
			// ChkValidate returns true when any row has errors, so invalid rows stop the save
			// before the confirmation.
			if (ChkValidate()) { return; }
			var dp = new DialogParameters();
			dp.Add("Message", "저장하시겠습니까?");
			_dialogService.ShowDialog("ConfirmationDialog", dp, r =>
			{
				if (r.Result != ButtonResult.Yes) return;
				_service.InsertConformity(Entity, _loginUser);
				dp = new DialogParameters();
				dp.Add("Message", "저장하였습니다.");
				_dialogService.ShowDialog("InformationDialog", dp, null);
				GetEntity();
				// The event carries "Update", the order id and the opener's hash, so a listener
				// can tell which view opened this dialog.
				_eventAggregator.GetEvent<ConformityUpdatedEvent>().Publish(new EventArgsStrInt("Update", _salesProductionID, _hashcode));
			});
		}

		/// <summary>
		/// True at the first Insert or Update row; an empty list, or one holding only None or
		/// Delete rows, gives false.
		/// </summary>
		private bool ChkSave()
		{
			foreach (var item in Entity.ConformityList)
			{
				if (item.Action == ListAction.Insert || item.Action == ListAction.Update)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Validates every row instead of stopping at the first failure, so all invalid rows show
		/// their errors.
		/// </summary>
		private bool ChkValidate()
		{
			var hasErrors = false;
			foreach (var item in Entity.ConformityList)
			{
				item.ValidateProperties();

				if (item.HasErrors)
				{
					if (!hasErrors) hasErrors = true;
				}
			}
			return hasErrors;
		}

		/// <summary>
		/// Loops over a copy of the list while marking each row None and initialized.
		/// </summary>
		private void SetInitialization()
		{
			Entity.Action = ListAction.None;
			Entity.IsInitialized = true;
			foreach (var item in Entity.ConformityList.ToList())
			{
				item.Action = ListAction.None;
				item.IsInitialized = true;
			}
		}
		public override void OnDialogOpened(IDialogParameters parameters)
		{
			Message = parameters.GetValue<string>("message");
			_hashcode = parameters.GetValue<int>("HashCode");
			if (parameters.ContainsKey("SalesProductionID"))
			{
				_salesProductionID = parameters.GetValue<int>("SalesProductionID");
			}

		}

		/// <summary>
		/// Each call builds a new filtered view over all reason codes for the selected row and
		/// clears its chosen reason, so a reason from the previous type cannot remain.
		/// </summary>
		public void DefectiveTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SelectedConformity.DefectiveReasonCollection = new CollectionViewSource { Source = DefectiveReasonCodes.ListOfCodes }.View;
			SelectedConformity.DefectiveReasonCollection.Filter = (category) => DefectiveReasonFilter(category);
			SelectedConformity.DefectiveReason = null;
		}
	}
}
