/*
 * Backs a dialog that builds a production request for a sales line and saves it. OnDialogOpened
 * must run first. It takes the request from the parameters in Edit mode, attaching its production
 * orders, or otherwise creates one from the sales line. It then fills in the request's product and
 * process attributes and keeps reflection copies of the product's current ones in two fields. The
 * vendor boxes are computed from the request's attribute against the Vendors list loaded at
 * construction. SaveCommand hands the request, the two copies and the login user to the service in
 * one call, then closes with OK.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Production.Interfaces;
using BELTATRO.Core.Production.Models;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace BELTATRO.Module.Production.ViewModels
{
    /// <summary>
    /// Creates ("mode" Create) or edits ("mode" Edit, "SalesProduction") a production request of the "SalesLine" with
    /// its product and process attributes and saves it with its production orders; OK returns it as "SalesProduction".
    /// </summary>
    public class SalesProductionDialogViewModel : DetailDialogViewModelBase<SalesProduction, ISalesProductionService>
    {
        private IProductionOrderService _productionOrderService;
        private ILoginUser _loginUser;
        /// <summary>
        /// These hold the product-level attributes copied in OnDialogOpened and are passed
        /// unchanged to the save; they are null until the dialog opens, or when the product has
        /// none.
        /// </summary>
        private ProductProductAttribute _productProductAttribute;
        private ProductProcessAttribute _productProcessAttribute;

        public DelegateCommand SaveCommand { get; private set; }
        public MaterialTypeCodes MaterialTypeCodes { get; private set; }
        public BackSheetTypeCodes BackSheetTypeCodes { get; private set; }
        public AdhesiveTypeCodes AdhesiveTypeCodes { get; private set; }
        public CoatingTypeCodes CoatingTypeCodes { get; private set; }
        public PaperTubeTypeCodes PaperTubeTypeCodes { get; private set; }
        public EngravingTypeCodes EngravingTypeCodes { get; private set; }
        public PrintingResolutionCodes PrintingResolutionCodes { get; private set; }
        public DotDensityCodes DotDensityCodes { get; private set; }

        public ObservableCollection<Vendor> Vendors { get; private set; }

        /// <summary>The vendor boxes pick from Vendors; a stored vendor shows as its entry there.</summary>
        public Vendor Material1Vendor
        {
            // Matching is by VendorID, so a vendor object read with the request still selects the
            // equal entry in Vendors; the result is null when there is no attribute, no stored
            // vendor or no matching entry.
            get { return Vendors.FirstOrDefault(v => v.VendorID == Entity?.ProductionProductAttribute?.Material1Vendor?.VendorID); }
            // The selected list entry itself is stored on the request's product attribute.
            set { Entity.ProductionProductAttribute.Material1Vendor = value; }
        }

        public Vendor Material2Vendor
        {
            get { return Vendors.FirstOrDefault(v => v.VendorID == Entity?.ProductionProductAttribute?.Material2Vendor?.VendorID); }
            set { Entity.ProductionProductAttribute.Material2Vendor = value; }
        }

        public SalesProductionDialogViewModel(ISalesProductionService salesProductionService, IProductionOrderService productionOrderService, ILoginUser loginUser,
            MaterialTypeCodes materialTypeCodes, BackSheetTypeCodes backSheetTypeCodes, AdhesiveTypeCodes adhesiveTypeCodes, CoatingTypeCodes coatingTypeCodes,
            PaperTubeTypeCodes paperTubeTypeCodes, EngravingTypeCodes engravingTypeCodes, PrintingResolutionCodes printingResolutionCodes, DotDensityCodes dotDensityCodes, IVendorService vendorService)
            : base(salesProductionService)
        {
            _productionOrderService = productionOrderService;
            _loginUser = loginUser;
            MaterialTypeCodes = materialTypeCodes;
            BackSheetTypeCodes = backSheetTypeCodes;
            AdhesiveTypeCodes = adhesiveTypeCodes;
            CoatingTypeCodes = coatingTypeCodes;
            PaperTubeTypeCodes = paperTubeTypeCodes;
            EngravingTypeCodes = engravingTypeCodes;
            PrintingResolutionCodes = printingResolutionCodes;
            DotDensityCodes = dotDensityCodes;
            // The list is loaded once per view model, and both vendor getters search it.
            Vendors = vendorService.GetVendors();

            SaveCommand = new DelegateCommand(OnSave);
        }

        /// <summary>
        /// A stored attribute of the request is updated; without one the product's current attribute (read with id 0) or an
        /// empty one is inserted. The product's current attributes go to the save as the stored product-level ones.
        /// </summary>
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            SalesLine salesLine = parameters.GetValue<SalesLine>("SalesLine");
            SalesProduction salesProduction;

            // Any other mode value builds a new request.
            if (parameters.GetValue<Mode>("mode") == Mode.Edit)
            {
                salesProduction = parameters.GetValue<SalesProduction>("SalesProduction");
                salesProduction.Action = ListAction.Update;
                // Edit reloads the request's production orders so that the save receives them with
                // it.
                salesProduction.ProductionOrderList = _productionOrderService.GetProductionOrdersBySalesProduction(salesProduction);
            }
            else
            {
                // Create reads SalesOrder and Item from the sales line, so this path needs a
                // non-null SalesLine.
                salesProduction = new SalesProduction() { Action = ListAction.Insert, SalesOrder = salesLine.SalesOrder, Product = salesLine.Item };
            }
            // Requests read by sales line come without it.
            salesProduction.SalesLine = salesLine;

            ProductionProductAttribute productAttribute = _service.GetProductionProductAttributeByProductID(salesProduction, salesProduction.Product) ?? new ProductionProductAttribute();
            // An id of 0 means there is no stored row yet: for example, id 15 gives Update and id
            // 0 gives Insert.
            productAttribute.Action = productAttribute.ProductionProductAttributeID == 0 ? ListAction.Insert : ListAction.Update;
            salesProduction.ProductionProductAttribute = productAttribute;

            ProductionProcessAttribute processAttribute = _service.GetProductionProcessAttributeByProductID(salesProduction, salesProduction.Product) ?? new ProductionProcessAttribute();
            processAttribute.Action = processAttribute.ProductionProcessAttributeID == 0 ? ListAction.Insert : ListAction.Update;
            salesProduction.ProductionProcessAttribute = processAttribute;

            // Passing an empty request with the product makes the same two lookups return the
            // product-level attributes instead of the request's.
            SalesProduction none = new SalesProduction();
            // Copy makes a new top-level object, so edits to the request's attribute in the dialog
            // do not reach it; property values that are objects are still shared.
            _productProductAttribute = Copy<ProductProductAttribute>(_service.GetProductionProductAttributeByProductID(none, salesProduction.Product));
            _productProcessAttribute = Copy<ProductProcessAttribute>(_service.GetProductionProcessAttributeByProductID(none, salesProduction.Product));

            // The request is assigned only after it is complete with both attributes.
            Entity = salesProduction;
            // The vendor properties are computed from Entity and have no change notification of
            // their own, so the boxes are told to re-read them here.
            RaisePropertyChanged(nameof(Material1Vendor));
            RaisePropertyChanged(nameof(Material2Vendor));
        }

        private void OnSave()
        {
            // If the save throws, the close below is not reached.
            _service.SaveSalesProduction(Entity, _productProductAttribute, _productProcessAttribute, _loginUser);
            RaiseRequestClose(new DialogResult(ButtonResult.OK, new DialogParameters { { "SalesProduction", Entity } }));
        }

        /// <summary>The product-level copy of an attribute read back, or null for none.</summary>
        private static T Copy<T>(object source) where T : new()
        {
            if (source == null) return default(T);
            T copy = new T();
            // This walks the source's runtime type, so T must be that type or derive from it for
            // SetValue to accept the copy; read-only properties are skipped and values are copied
            // shallowly.
            foreach (PropertyInfo p in source.GetType().GetProperties())
                if (p.CanWrite) p.SetValue(copy, p.GetValue(source));
            return copy;
        }
    }
}
