/*
 * Describes one step in making a product: which manufacturing process runs, for which product, at
 * what position, how much one unit produces and in which unit, whether it is the final step, notes
 * and the quality checklist to apply. It also carries the step's attribute values and its
 * bill-of-materials consumption, each as an ObservableCollection paired with an ICollectionView
 * slot for display.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Models
{
    public class ProductManufacturingProcess : ModelBase
    {
        private int _productManufacturingProcessID;
        private ManufacturingProcess _manufacturingProcess;
        private Product _manufacturedProduct;
        /// <summary>
        /// Position of the step; IsLastProcess is stored separately rather than derived from the
        /// highest ProcessOrder, so whoever sets them keeps the two consistent.
        /// </summary>
        private int _processOrder;
        /// <summary>
        /// Nullable quantity read together with UnitProductionUOM; a value without its unit code
        /// has no stated unit.
        /// </summary>
        private double? _unitProductionQty;
        private Code _unitProductionUOM;
        private bool _isLastProcess;
        private string _specialNotes;
        private QualityCheckList _qualityCheckList;
        /// <summary>
        /// Lists start empty while their view slots start null; assigning a new list through its
        /// setter does not touch the matching view, which stays on whatever it was built over.
        /// </summary>
        private ObservableCollection<ProductManufacturingProcessAttribute> _processAttributeList = new ObservableCollection<ProductManufacturingProcessAttribute>();
        private ICollectionView _processAttributeCollection;
        private ObservableCollection<ProductionBOMConsumption> _productionBOMList = new ObservableCollection<ProductionBOMConsumption>();
        private ICollectionView _productionBOMCollection;

        public int ProductManufacturingProcessID { get => _productManufacturingProcessID; set => SetProperty(ref _productManufacturingProcessID, value); }
        public ManufacturingProcess ManufacturingProcess { get => _manufacturingProcess; set => SetProperty(ref _manufacturingProcess, value); }
        public Product ManufacturedProduct { get => _manufacturedProduct; set => SetProperty(ref _manufacturedProduct, value); }
        public int ProcessOrder { get => _processOrder; set => SetProperty(ref _processOrder, value); }
        public double? UnitProductionQty { get => _unitProductionQty; set => SetProperty(ref _unitProductionQty, value); }
        public Code UnitProductionUOM { get => _unitProductionUOM; set => SetProperty(ref _unitProductionUOM, value); }
        public bool IsLastProcess { get => _isLastProcess; set => SetProperty(ref _isLastProcess, value); }
        public string SpecialNotes { get => _specialNotes; set => SetProperty(ref _specialNotes, value); }
        public QualityCheckList QualityCheckList { get => _qualityCheckList; set => SetProperty(ref _qualityCheckList, value); }
        public ObservableCollection<ProductManufacturingProcessAttribute> ProcessAttributeList { get => _processAttributeList; set => SetProperty(ref _processAttributeList, value); }
        public ICollectionView ProcessAttributeCollection { get => _processAttributeCollection; set => SetProperty(ref _processAttributeCollection, value); }
        public ObservableCollection<ProductionBOMConsumption> ProductionBOMList { get => _productionBOMList; set => SetProperty(ref _productionBOMList, value); }
        public ICollectionView ProductionBOMCollection { get => _productionBOMCollection; set => SetProperty(ref _productionBOMCollection, value); }
    }
}
