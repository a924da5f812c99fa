/*
 * Holds the search filters, sort flags and paging state for a paged list of conformity records,
 * and fills EntityList by passing all of them to IConformityService.GetConformityRecord. Filters
 * are set from bound properties or from lookup dialogs that open just below the control that
 * raised them; the dialogs write back Customer or Product only when closed with OK. Each sort
 * command marks exactly one column and clears every other flag, and GetEntitiesByName reads those
 * flags on its next query. Paging arrives through IPageControlContract: GetRecordsBy stores the
 * page position before calling GetEntitiesByFilter, and GetTotalCount returns the filtered row
 * count from the last query.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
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
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BELTATRO.Module.Production.ViewModels;
public class ConformityRecordViewModel : ListViewModelBase<Conformity,IConformityService>, IPageControlContract
{
    /// <summary>
    /// Opens the customer and product lookup dialogs by name; the names must match dialogs
    /// registered with the Prism dialog service.
    /// </summary>
    private IDialogService _dialogService;

    #region Others
    private WindowToken _token;

    /// <summary>
    /// The plain lookup commands expect the raising Control as their parameter, and the WithText
    /// variants expect a TextBox, because the handlers cast the parameter to those types.
    /// </summary>
    public DelegateCommand<object> CustomerLookupCommand { get; private set; }
    public DelegateCommand<object> CustomerLookupWithTextCommand { get; private set; }
    // 制品 검색 Command
    public DelegateCommand<object> ProductLookupCommand { get; private set; }
    public DelegateCommand<object> ProductLookupWithTextCommand { get; private set; }

    // 검색 Command
    public DelegateCommand SearchDataCommand { get; private set; }

    public DelegateCommand<string> SortByDescCommand { get; private set; }
    public DelegateCommand<string> SortByAscCommand { get; private set; }
    #endregion

    #region Search
    /// <summary>
    /// The date range is only sent to the service when neither end is still default(DateTime),
    /// whose Year is 1; see GetEntitiesByName.
    /// </summary>
    private DateTime _fromConformityDate;
    public DateTime FromConformityDate
    {
        get { return _fromConformityDate; }
        set { SetProperty( ref _fromConformityDate, value); }
    }

    private DateTime _toConformityDate;
    public DateTime ToConformityDate
    {
        get { return _toConformityDate; }
        set { SetProperty(ref _toConformityDate, value); }
    }

    private Code _occurrenceType;
    public Code OccurrenceType
    {
        get { return _occurrenceType; }
        set { SetProperty(ref _occurrenceType, value); }
    }

    private Customer _customer;
    public Customer Customer
    {
        get { return _customer; }
        set { SetProperty(ref _customer, value); }
    }

    private Product _product;
    public Product Product
    {
        get { return _product; }
        set { SetProperty(ref _product, value); }
    }

    /// <summary>
    /// Unlike the other code filters, this one is a CodeType rather than a Code, and it is passed
    /// to the service in that form.
    /// </summary>
    private CodeType _defectiveType;
    public CodeType DefectiveType
    {
        get { return _defectiveType; }
        set { SetProperty(ref _defectiveType, value); }
    }

    private Code _defectiveReason;
    public Code DefectiveReason
    {
        get { return _defectiveReason; }
        set { SetProperty(ref _defectiveReason, value); }
    }

    private Code _disposalRecord;
    public Code DisposalRecord
    {
        get { return _disposalRecord; }
        set { SetProperty(ref _disposalRecord, value); }
    }

    private string _workerName;
    public string WorkerName
    {
        get { return _workerName; }
        set { SetProperty(ref _workerName, value); }
    }

    private string _salesOrderNumber;
    public string SalesOrderNumber
    {
        get { return _salesOrderNumber; }
        set { SetProperty(ref _salesOrderNumber, value); }
    }

    #endregion

    #region SortFlag
    /// <summary>
    /// Each flag is three-state: true means descending, false means ascending and null means the
    /// column is not sorted. The sort commands keep at most one flag non-null, and OnRefresh resets
    /// to ascending by disposal record.
    /// </summary>
    private bool? _sortConformityDate;
    public bool? SortConformityDate
    {
        get { return _sortConformityDate; }
        set { SetProperty(ref _sortConformityDate, value); }
    }

    private bool? _sortOccurrenceType;
    public bool? SortOccurrenceType

    {
        get { return _sortOccurrenceType; }
        set { SetProperty(ref _sortOccurrenceType, value); }
    }

    private bool? _sortCustomer;
    public bool? SortCustomer
    {
        get { return _sortCustomer; }
        set { SetProperty(ref _sortCustomer, value); }
    }

    private bool? _sortProductName;
    public bool? SortProductName
    {
        get { return _sortProductName; }
        set { SetProperty(ref _sortProductName, value); }
    }

    private bool? _sortProductNumber;
    public bool? SortProductNumber
    {
        get { return _sortProductNumber; }
        set { SetProperty(ref _sortProductNumber, value); }
    }

    private bool? _sortDefectiveType;
    public bool? SortDefectiveType
    {
        get { return _sortDefectiveType; }
        set { SetProperty(ref _sortDefectiveType, value); }
    }

    private bool? _sortDefectiveReason;
    public bool? SortDefectiveReason
    {
        get { return _sortDefectiveReason; }
        set { SetProperty(ref _sortDefectiveReason, value); }
    }

    private bool? _sortDisposalRecord;
    public bool? SortDisposalRecord
    {
        get { return _sortDisposalRecord; }
        set { SetProperty(ref _sortDisposalRecord, value); }
    }
    #endregion

    #region CodeType
    private OccurrenceTypeCodes _occurrenceTypeCodes;
    private DefectiveTypeCodes _defectiveTypeCodes;
    private DefectiveReasonCodes _defectiveReasonCodes;
    private DisposalRecordCodes _disposalRecordCodes;
    #endregion
    #region 생성자
    /// <summary>
    /// The code sets arrive through constructor injection and are kept in fields; the events,
    /// services and login user go to the base class.
    /// </summary>
    public ConformityRecordViewModel(IEventAggregator eventAggregator, IConformityService conformityService, IRegionManager regionManager, ILoginUser loginUser, IDialogService dialogService, OccurrenceTypeCodes occurrenceTypeCodes, DefectiveTypeCodes defectiveTypeCodes, DefectiveReasonCodes defectiveReasonCodes, DisposalRecordCodes disposalRecordCodes)
        : base(eventAggregator, conformityService, regionManager, loginUser)
    {

        _dialogService = dialogService;

        // OnUpdate runs whenever ConformityUpdatedEvent is published, so changes made elsewhere
        // can reach this list.
        eventAggregator.GetEvent<ConformityUpdatedEvent>().Subscribe(OnUpdate);

        CustomerLookupCommand = new DelegateCommand<object>(OnCustomerLookup);
        CustomerLookupWithTextCommand = new DelegateCommand<object>(OnCustomerLookupWithText);
        ProductLookupCommand = new DelegateCommand<object>(OnProductLookup);
        ProductLookupWithTextCommand = new DelegateCommand<object>(OnProductLookupWithText);
        SearchDataCommand = new DelegateCommand(OnSearchDatachanged);

        SortByDescCommand = new DelegateCommand<string>(OnSortByDesc);
        SortByAscCommand = new DelegateCommand<string>(OnSortByAsc);

        _occurrenceTypeCodes = occurrenceTypeCodes;
        _defectiveTypeCodes = defectiveTypeCodes;
        _defectiveReasonCodes = defectiveReasonCodes;
        _disposalRecordCodes = disposalRecordCodes;

        // The pager starts on page 1 with two rows per page; GetRecordsBy replaces both values
        // once the pager asks for data.
        _pageNumber = 1;
        _pageRowCount = 2;
        // The title is read from application resources and cast to string, so that key must hold a
        // string.
        _title = (string)Application.Current.Resources["Title.ConformityRecord"];
    }

    protected override sealed void OnLoad()
    {
        // OnRefresh sets the default filters and queries; GetEntitiesByName then queries again
        // with those same values.
        OnRefresh();
        GetEntitiesByName();
    }
    #endregion

    #region OnSort
    /// <summary>
    /// Marks the named column as sorted descending (true) and sets every other flag to null, so
    /// only one column ever drives the order.
    /// </summary>
    private void OnSortByDesc(string param)
    {
        switch (param)
        {
            case "ConformityDate":
                SortConformityDate = true;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "OccurrenceType":
                SortConformityDate = null;
                SortOccurrenceType = true;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "Customer":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = true;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "ProductName":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = true;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "ProductNumber":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = true;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "DefectiveType":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = true;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "DefectiveReason":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = true;
                SortDisposalRecord = null;
                break;
            case "DisposalRecord":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = true;
                break;
        }

        // IsRefresh is flipped for every parameter, including a name that matches no case, in
        // which case all flags keep their values.
        IsRefresh = !IsRefresh;
    }
    /// <summary>
    /// Same as OnSortByDesc but sets the chosen flag to false, meaning ascending, and clears the
    /// rest.
    /// </summary>
    private void OnSortByAsc(string param)
    {
        switch (param)
        {
            case "ConformityDate":
                SortConformityDate = false;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "OccurrenceType":
                SortConformityDate = null;
                SortOccurrenceType = false;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "Customer":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = false;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "ProductName":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = false;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "ProductNumber":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = false;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "DefectiveType":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = false;
                SortDefectiveReason = null;
                SortDisposalRecord = null;
                break;
            case "DefectiveReason":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = false;
                SortDisposalRecord = null;
                break;
            case "DisposalRecord":
                SortConformityDate = null;
                SortOccurrenceType = null;
                SortCustomer = null;
                SortProductName = null;
                SortProductNumber = null;
                SortDefectiveType = null;
                SortDefectiveReason = null;
                SortDisposalRecord = false;
                break;
        }

        IsRefresh = !IsRefresh;
    }

    #endregion
    /// <summary>
    /// Opens the customer lookup without search text, placed just below the control that raised the
    /// command.
    /// </summary>
    private void OnCustomerLookup(object parameter)
    {
        var dialogParameters = new DialogParameters();

        // PointToScreen returns device pixels and needs the control to be shown in a window;
        // TransformFromDevice converts that point to device-independent units for the dialog. For
        // example, at 150% scaling a point at (300, 200) device pixels becomes (200, 133.3).
        var screenPoint = ((Control)parameter).PointToScreen(new Point(0, 0));
        var source = PresentationSource.FromVisual((Control)parameter);
        var location = source.CompositionTarget.TransformFromDevice.Transform(screenPoint);

        double x = location.X;
        double y = location.Y;

        dialogParameters.Add("X", x);
        // The extra 25 units put the dialog just under the control's top-left corner; in the
        // example above Y is sent as 158.3.
        dialogParameters.Add("Y", y + 25);

        _dialogService.ShowDialog("CustomerLookupDialog", dialogParameters, r =>
        {
            // Any result other than OK leaves the current Customer filter unchanged.
            if (r.Result == ButtonResult.OK)
                Customer = r.Parameters.GetValue<Customer>("SelectedCustomer");
        });
    }
    /// <summary>
    /// Same as OnCustomerLookup, but takes the text typed into the TextBox and passes it to the
    /// dialog as SearchText.
    /// </summary>
    private void OnCustomerLookupWithText(object parameter)
    {
        var dialogParameters = new DialogParameters();
        var searchText = ((TextBox)parameter).Text;

        // Null or empty text opens no dialog and leaves the filter as it is.
        if (String.IsNullOrEmpty(searchText))
        {
            return;
        }
        else
        {
            dialogParameters.Add("SearchText", searchText);

            var screenPoint = ((Control)parameter).PointToScreen(new Point(0, 0));
            var source = PresentationSource.FromVisual((Control)parameter);
            var location = source.CompositionTarget.TransformFromDevice.Transform(screenPoint);

            double x = location.X;
            double y = location.Y;

            dialogParameters.Add("X", x);
            dialogParameters.Add("Y", y + 25);

            _dialogService.ShowDialog("CustomerLookupDialog", dialogParameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                    Customer = r.Parameters.GetValue<Customer>("SelectedCustomer");
            });
        }

    }
    /// <summary>
    /// Runs the query with the filters as they stand now and keeps the current page position.
    /// </summary>
    private void OnSearchDatachanged()
    {
        GetEntitiesByName();
    }
    /// <summary>
    /// Unlike the text variant, this lookup sends no ProductType2Code, so the dialog gets no
    /// product-type limit from here.
    /// </summary>
    private void OnProductLookup(object parameter)
    {
        var dialogParameters = new DialogParameters();

        var screenPoint = ((Control)parameter).PointToScreen(new Point(0, 0));
        var source = PresentationSource.FromVisual((Control)parameter);
        var location = source.CompositionTarget.TransformFromDevice.Transform(screenPoint);

        double x = location.X;
        double y = location.Y;

        dialogParameters.Add("X", x);
        dialogParameters.Add("Y", y + 25);

        _dialogService.ShowDialog("ProductLookupDialog", dialogParameters, r =>
        {
            if (r.Result == ButtonResult.OK)
                Product = r.Parameters.GetValue<Product>("SelectedProduct");
        });
    }
    /// <summary>
    /// Like OnProductLookup, but with the typed text and a product-type limit; it returns early on
    /// null or empty text, as the customer variant does.
    /// </summary>
    private void OnProductLookupWithText(object parameter)
    {
        var dialogParameters = new DialogParameters();
        var searchText = ((TextBox)parameter).Text;

        if (String.IsNullOrEmpty(searchText))
        {
            return;
        }
        else
        {
            var screenPoint = ((Control)parameter).PointToScreen(new Point(0, 0));
            var source = PresentationSource.FromVisual((Control)parameter);
            var location = source.CompositionTarget.TransformFromDevice.Transform(screenPoint);

            double x = location.X;
            double y = location.Y;

            dialogParameters.Add("X", x);
            dialogParameters.Add("Y", y + 25);
            // 不合格管理をする際、自主検査で設定した副資材のみを使用する必要があるため検索画面に表示する副資材を制限
            dialogParameters.Add("ProductType2Code", "SubsidiaryMaterials");
            // SearchText is added after the position and type limit here; the dialog reads its
            // parameters by key, so the order of Add calls does not matter.
            dialogParameters.Add("SearchText", searchText);

            _dialogService.ShowDialog("ProductLookupDialog", dialogParameters, r =>
            {
                if (r.Result == ButtonResult.OK)
                    Product = r.Parameters.GetValue<Product>("SelectedProduct");
            });
        }
    }

    /// <summary>
    /// Restores the default search: the last seven days up to now, no code, customer or product
    /// filters, and ascending order by disposal record. It then queries and marks the view as
    /// unchanged.
    /// </summary>
    protected override sealed void OnRefresh()
    {
        // Both ends use DateTime.Now, including the time of day, so the range runs from this
        // moment seven days ago to this moment.
        FromConformityDate = DateTime.Now.AddDays(-7);
        ToConformityDate = DateTime.Now;
        OccurrenceType = null;
        Customer = null;
        Product = null;
        DefectiveType = null;
        DefectiveReason = null;
        DisposalRecord = null;
        // SalesOrderNumber is reset to null while WorkerName is reset to an empty string; the
        // service receives each value as it is set here.
        SalesOrderNumber = null;
        WorkerName = "";
        SortConformityDate = null;
        SortOccurrenceType = null;
        SortCustomer = null;
        SortProductName = null;
        SortProductNumber = null;
        SortDefectiveType = null;
        SortDefectiveReason = null;
        SortDisposalRecord = false;

        GetEntitiesByName();
        // IsChanged is cleared after the query, so the reset and reload do not count as user
        // edits.
        IsChanged = false;
    }

    /// <summary>
    /// Sends every filter, each sort flag and the page position to the service in one call and
    /// replaces EntityList with a new collection built from the result.
    /// </summary>
    protected override sealed void GetEntitiesByName()
    {
        // default(DateTime) has Year 1, so this check skips the query while either date is unset,
        // and EntityList and both row counts keep their previous values.
        if (FromConformityDate.Year != 1 && ToConformityDate.Year != 1)
        {
            // Both row counts come back through ref parameters on every query. GetTotalCount reads
            // the filtered count, so the pager always reflects the last query that actually ran.
            EntityList = new ObservableCollection<Conformity>(_service.GetConformityRecord(_pageNumber, _pageRowCount, FromConformityDate, ToConformityDate, SalesOrderNumber, OccurrenceType, Customer, Product, DefectiveType, DefectiveReason, DisposalRecord, WorkerName, SortConformityDate, SortOccurrenceType, SortCustomer, SortProductName, SortProductNumber, SortDefectiveType, SortDefectiveReason, SortDisposalRecord, ref _numberOfTotalRows, ref _numberOfFilteredRows));
        }
    }
    /// <summary>
    /// Handler for a routed event that clears only the customer filter and queries again; all other
    /// filters, the sort and the page stay as they are.
    /// </summary>
    public void OnCustomerRefresh(object sender, RoutedEventArgs e)
    {
        Customer = null;
        GetEntitiesByName();
    }

    /// <summary>
    /// Same as OnCustomerRefresh, but clears the product filter.
    /// </summary>
    public void OnProductRefresh(object sender, RoutedEventArgs e)
    {
        Product = null;
        GetEntitiesByName();

    }

    /// <summary>
    /// Returns the filtered row count, not the total, so the pager's page count follows the active
    /// filters. For example, 37 matching rows at 10 per page gives 4 pages.
    /// </summary>
    public uint GetTotalCount()
    {
        return _numberOfFilteredRows;
    }

    /// <summary>
    /// Called by the pager: it stores the requested page and page size in the fields that
    /// GetEntitiesByName sends to the service, then calls GetEntitiesByFilter.
    /// </summary>
    public ICollection<object> GetRecordsBy(uint pageNumber, uint numberOfRecords, object filterTag)
    {
        _pageNumber = pageNumber;
        _pageRowCount = numberOfRecords;
        GetEntitiesByFilter();

        // Copies EntityList into a new List of object, so the pager holds a snapshot that later
        // queries do not change.
        return EntityList.ToList<object>();
    }
}
