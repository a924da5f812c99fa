/*
 * Dialog view model for picking the production and the receiving quality check list of one
 * product. OnDialogOpened takes the product and a hash code from the dialog parameters, and OnLoad
 * then fetches both assignments by type name. When an assignment is missing, OnLoad builds a
 * placeholder marked Insert. The lookup command opens a picker and writes the chosen list into the
 * assignment named by the command parameter. Save stores each assignment that has a list, and
 * Cancel reloads from the service, which drops unsaved picks.
 */
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Events;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using BELTATRO.Module.Production.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.Windows;

namespace BELTATRO.Module.Production.ViewModels
{
  public class ProductQualityCheckListDialogViewModel : SimpleDetailsViewModelBase<Product, IProductQualityCheckListService>, IDialogAware
  {
    private IDialogService _dialogService;
    /// <summary>
    /// Code table searched by CodeName to give a new placeholder its QualityCheckType.
    /// </summary>
    private QualityCheckTypeCodes _qualityCheckTypeCodes;

    public DelegateCommand EditCommand { get; private set; }
    public DelegateCommand SaveCommand { get; private set; }
    public DelegateCommand CancelCommand { get; private set; }
    public DelegateCommand<object> QualityCheckListLookupCommand { get; private set; }     
    public DelegateCommand LoadedCommand { get; private set; }

    private string _title;
    public string Title
    {
      get { return _title; }
      set { _title = value; }
    }

    private ProductQualityCheckList _productionQI;
    public ProductQualityCheckList ProductionQI
    {
      get { return _productionQI; }
      set { SetProperty(ref _productionQI, value); }
    }
    private ProductQualityCheckList _receivingQI;
    public ProductQualityCheckList ReceivingQI
    {
      get { return _receivingQI; }
      set { SetProperty(ref _receivingQI, value); }
    }

    public ProductQualityCheckListDialogViewModel(IProductQualityCheckListService productQualityCheckListService, ILoginUser loginUser, IEventAggregator ea, IDialogService dialogService, QualityCheckTypeCodes qualityCheckTypeCodes)
      : base(productQualityCheckListService, loginUser, ea)
    {
      _dialogService = dialogService;
      EditCommand = new DelegateCommand(OnEdit);
      SaveCommand = new DelegateCommand(OnSave);
      CancelCommand = new DelegateCommand(OnCancel);
      LoadedCommand = new DelegateCommand(OnLoad);
      QualityCheckListLookupCommand = new DelegateCommand<object>(OnQualityCheckListLookup);
      _qualityCheckTypeCodes = qualityCheckTypeCodes;
      Title = (string)Application.Current.Resources["Title.ProductQualityCheckList"];
    }

    /// <summary>
    /// The command parameter must be a ProductQualityCheckList, but it is cast only after the
    /// picker returns OK, so any other result ignores it. The picker is opened with no parameters.
    /// </summary>
    private void OnQualityCheckListLookup(object parameter)
    {
      IDialogParameters parameters = new DialogParameters();

      _dialogService.ShowDialog("QualityCheckListLookupDialog", parameters,
        delegate (IDialogResult r)
        {
          if (r.Result == ButtonResult.OK)
          {
            // The picked list goes to this view model's own ProductionQI or ReceivingQI, chosen by
            // the parameter's CodeName. The passed object is not changed, and a CodeName matching
            // neither name changes nothing.
            ProductQualityCheckList selectedPQI = (ProductQualityCheckList)parameter;
            if (selectedPQI.QualityCheckType.CodeName.Equals("ProductionQI"))
              ProductionQI.QualityCheckList = r.Parameters.GetValue<QualityCheckList>("SelectedQualityCheckList");
            else if (selectedPQI.QualityCheckType.CodeName.Equals("ReceivingQI"))
              ReceivingQI.QualityCheckList = r.Parameters.GetValue<QualityCheckList>("SelectedQualityCheckList");
          }
        }
      );
    }

    /// <summary>
    /// Runs at load and again from Cancel, so each call replaces both assignments with fresh
    /// service results or new placeholders.
    /// </summary>
    protected void OnLoad()
    {
      IsChanged = false;

      ProductionQI = _entityService.GetProductQualityCheckListByProduct(_entity, "ProductionQI");
      ReceivingQI = _entityService.GetProductQualityCheckListByProduct(_entity, "ReceivingQI");

      // When no assignment is stored, a new one marked Insert is bound to the product. Its type is
      // the code named "ProductionQI", and Find returns null if the code table has no such code.
      if (ProductionQI == null)
      {
        ProductionQI = new ProductQualityCheckList
        {
          Action = ListAction.Insert,
          Product = Entity,
          QualityCheckType = _qualityCheckTypeCodes.ListOfCodes.ToList().Find(c => c.CodeName.Equals("ProductionQI"))
        };
      }

      if (ReceivingQI == null)
      {
        ReceivingQI = new ProductQualityCheckList
        {
          Action = ListAction.Insert,
          Product = Entity,
          QualityCheckType = _qualityCheckTypeCodes.ListOfCodes.ToList().Find(c => c.CodeName.Equals("ReceivingQI"))
        };
      }

      // Both assignments are non-null at this point, which SetInitialization needs because it sets
      // IsInitialized on each.
      Nothing = false;
      IsReadOnly = true;
      IsChanged = false;      
      SetInitialization();
    }

    private void OnEdit()
    {
      IsReadOnly = false;
      IsChanged = false;
    }

    /// <summary>
    /// An assignment with no list chosen is skipped, so a placeholder is written only once a list
    /// has been picked. Both assignments go through SaveProductionQualityCheckList, including the
    /// receiving one.
    /// </summary>
    private void OnSave()      
    {
      if(ProductionQI.QualityCheckList != null) _entityService.SaveProductionQualityCheckList(ProductionQI, _loginUser);
      if(ReceivingQI.QualityCheckList != null) _entityService.SaveProductionQualityCheckList(ReceivingQI, _loginUser);

      IsReadOnly = true;
      IsChanged = true;
    }

    private void OnCancel()
    {
      OnLoad();
    }

    private void SetInitialization()
    {
      ProductionQI.IsInitialized = true;
      ReceivingQI.IsInitialized = true;
    }

    public event Action<IDialogResult> RequestClose;

    /// <summary>
    /// Matching ignores case, so "True" and "TRUE" give OK and "false" gives Cancel. Null or any
    /// other text closes the dialog with None.
    /// </summary>
    private void CloseDialog(string parameter)
    {
      ButtonResult result = ButtonResult.None;

      if (parameter?.ToLower() == "true")
      {
        result = ButtonResult.OK;
      }
      else if (parameter?.ToLower() == "false")
        result = ButtonResult.Cancel;

      RaiseRequestClose(new DialogResult(result));
    }
    public virtual void RaiseRequestClose(IDialogResult dialogResult)
    {
      RequestClose?.Invoke(dialogResult);
    }

    public virtual bool CanCloseDialog()
    {
      return true;
    }

    public virtual void OnDialogClosed()
    {     
    }

    /// <summary>
    /// The opener must pass "Product" and "HashCode". This has to happen before OnLoad, which
    /// queries with the product and binds placeholders to Entity.
    /// </summary>
    public virtual void OnDialogOpened(IDialogParameters parameters)
    {
      Entity = parameters.GetValue<Product>("Product");
      _hashcode = parameters.GetValue<int>("HashCode");
    }
  }
}
