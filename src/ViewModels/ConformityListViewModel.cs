/*
 * Lists sales production orders for the conformity screen, filtered by product, customer, sales
 * order number and a due-date range, and queries the service again whenever a filter changes.
 * Product and customer come from lookup dialogs placed under the clicked control, or are cleared
 * to new empty instances. Double-clicking an order opens the conformity detail dialog with the
 * order id and this instance's identity hash. The view model also subscribes to
 * ConformityUpdatedEvent, which that dialog publishes after a save.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BELTATRO.Module.Production.ViewModels
{
	public class ConformityListViewModel : ListViewModelBase<SalesProduction, ISalesProductionService>
	{
		IDialogService _dialogService;

		/// <summary>
		/// Token of the most recent detail dialog; each double-click overwrites it.
		/// </summary>
		private WindowToken _token;

		private SalesProduction _selectedEntity;
		private Product _product;
		private Customer _customer;
		private string _salesOrderNumber;
		private DateTime _fromDueDate;
		private DateTime _toDueDate;

		public DelegateCommand<object> CustomerLookupCommand { get; private set; }
		public DelegateCommand<object> ProductLookupCommand { get; private set; }
		public DelegateCommand SearchDataCommand { get; private set; }

		public SalesProduction SelectedEntity
		{
			get { return _selectedEntity; }
			set { SetProperty(ref _selectedEntity, value); }
		}
		public Product Product
		{
			get { return _product; }
			set { SetProperty(ref _product, value); }
		}
		public Customer Customer
		{
			get { return _customer; }
			set { SetProperty(ref _customer, value); }
		}
		public string SalesOrderNumber
		{
			get { return _salesOrderNumber; }
			set
			{
				SetProperty(ref _salesOrderNumber, value);
			}
		}
		/// <summary>
		/// Setting either date queries at once, subject to the unset-date guard in
		/// GetEntitiesByName.
		/// </summary>
		public DateTime FromDueDate
		{
			get { return _fromDueDate; }
			set
			{
				SetProperty(ref _fromDueDate, value);
				GetEntitiesByName();
			}
		}
		public DateTime ToDueDate
		{
			get { return _toDueDate; }
			set
			{
				SetProperty(ref _toDueDate, value);
				GetEntitiesByName();
			}
		}

		public ConformityListViewModel(IEventAggregator eventAggregator, ISalesProductionService salesProductionService, IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService) : base(eventAggregator, salesProductionService, regionManager, loginUser)
		{
			_dialogService = dialogService;

			eventAggregator.GetEvent<ConformityUpdatedEvent>().Subscribe(OnUpdate);

			CustomerLookupCommand = new DelegateCommand<object>(OnCustomerLookup);
			ProductLookupCommand = new DelegateCommand<object>(OnProductLookup);
			SearchDataCommand = new DelegateCommand(OnSearchDatachanged);

			_title = (string)Application.Current.Resources["Title.ConformityList"];


		}
		protected sealed override void OnLoad()
		{
			Product = new Product();
			Customer = new Customer();
			SalesOrderNumber = "";
			// The FromDueDate setter's query is skipped while ToDueDate is still default; the
			// ToDueDate setter then queries, and the call below queries again.
			FromDueDate = DateTime.Now.AddDays(-100);
			ToDueDate = DateTime.Now;
			GetEntitiesByName();
		}

		private void OnCustomerLookup(object parameter)
		{
			var dp = new DialogParameters();

			// PointToScreen yields device pixels and TransformFromDevice turns them into
			// device-independent units; adding 25 to Y places the dialog just below the control.
			// The parameter must be a Control shown in a window.
			var screenPoint = ((Control)parameter).PointToScreen(new Point(0, 0));
			var source = PresentationSource.FromVisual((Control)parameter);
			var transform = source.CompositionTarget.TransformFromDevice;
			var location = transform.Transform(screenPoint);
			var LocationX = location.X;
			var LocationY = location.Y;


			dp.Add("X", LocationX);
			dp.Add("Y", LocationY + 25);

			_dialogService.ShowDialog("CustomerLookupDialog", dp, r =>
			{
				if (r.Result == ButtonResult.OK) Customer = r.Parameters.GetValue<Customer>("SelectedCustomer");
			});
		}
		private void OnSearchDatachanged()
		{
			GetEntitiesByName();
		}

		private void OnProductLookup(object parameter)
		{
			var dp = new DialogParameters();

			// Same placement as the customer lookup.
			var screenPoint = ((Control)parameter).PointToScreen(new Point(0, 0));
			var source = PresentationSource.FromVisual((Control)parameter);
			var transform = source.CompositionTarget.TransformFromDevice;
			var location = transform.Transform(screenPoint);
			var LocationX = location.X;
			var LocationY = location.Y;


			dp.Add("X", LocationX);
			dp.Add("Y", LocationY + 25);

			_dialogService.ShowDialog("ProductLookupDialog", dp, r =>
			{
				if (r.Result == ButtonResult.OK) Product = r.Parameters.GetValue<Product>("SelectedProduct");
			});
		}
		protected sealed override void OnDelete()
		{
		}
		protected sealed override void OnRefresh()
		{

			// Refresh resets the range to the last 7 days, while the first load uses the last 100.
			SalesOrderNumber = ""; Product = new Product(); Customer = new Customer(); FromDueDate = DateTime.Now.AddDays(-7); ToDueDate = DateTime.Now;
			GetEntitiesByName(); IsChanged = false;
		}
		protected sealed override void GetEntitiesByName()
		{
			// Year 1 marks a DateTime still at its default, so no query runs until both dates are
			// set.
			if (FromDueDate.Year != 1 && ToDueDate.Year != 1) EntityList = new ObservableCollection<SalesProduction>(_service.GetSalesProductions(Product.ProductID, Customer.CustomerID, SalesOrderNumber, FromDueDate, ToDueDate));
		}

		public void OnCustomerRefresh(object sender, RoutedEventArgs e)
		{
			Customer = new Customer();
			GetEntitiesByName();
		}
		public void OnProductRefresh(object sender, RoutedEventArgs e)
		{
			Product = new Product();
			GetEntitiesByName();
		}
		public void OnDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (SelectedEntity != null)
			{
				var parameters = new DialogParameters();
				parameters.Add("mode", Mode.EntityId);
				parameters.Add("SalesProductionID", SelectedEntity.SalesProductionID);
				// RuntimeHelpers.GetHashCode gives the identity hash, unaffected by any
				// GetHashCode override; the dialog returns it in ConformityUpdatedEvent.
				parameters.Add("HashCode", RuntimeHelpers.GetHashCode(this));
				// Opened through ShowManaged in a CustomDialogWindow, then activated through the
				// returned token.
				_token = _dialogService.ShowManaged("ConformityDetailsDialog", parameters, r => { }, "CustomDialogWindow");
				_dialogService.Activate(_token);
			}
		}

	}
}
