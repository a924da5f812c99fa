/*
 * Gathers, for one sales line, its sales order, customer and product, a due date, requested and
 * produced quantities, a status code and two production attribute objects. It also holds the
 * production orders and conformity records tied to that line. Every property stores its value
 * through ModelBase.SetProperty.
 */
using System;
using System.Collections.ObjectModel;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;

namespace BELTATRO.Core.Production.Models
{
    public class SalesProduction : ModelBase
    {
        /// <summary>
        /// The ID is nullable, unlike the int IDs of the other models here, so an instance can
        /// exist with no ID at all.
        /// </summary>
        private int? _salesProductionID;
        private SalesOrder _salesOrder;
        private SalesLine _salesLine;
        private Customer _customer;
        private Product _product;
        private DateTime? _dueDate;
        /// <summary>
        /// Both quantities are nullable doubles, and the model does not relate QtyProduced to
        /// QtyRequested. Code computing progress from them must handle null on either side.
        /// </summary>
        private double? _qtyRequested;
        private double? _qtyProduced;
        private Code _productionStatus;
        private DateTime _createdDate;
        private ProductionProductAttribute _productionProductAttribute;
        private ProductionProcessAttribute _productionProcessAttribute;
        private string _equipmentCode;
        /// <summary>
        /// Both lists start as empty collections, so they can be filled without a null check until
        /// a setter assigns something else.
        /// </summary>
        private ObservableCollection<ProductionOrder> _productionOrderList = new ObservableCollection<ProductionOrder>();
        private ObservableCollection<Conformity> _conformityList = new ObservableCollection<Conformity>();

        public int? SalesProductionID { get => _salesProductionID; set => SetProperty(ref _salesProductionID, value); }
        public SalesOrder SalesOrder { get => _salesOrder; set => SetProperty(ref _salesOrder, value); }
        public SalesLine SalesLine { get => _salesLine; set => SetProperty(ref _salesLine, value); }
        public Customer Customer { get => _customer; set => SetProperty(ref _customer, value); }
        public Product Product { get => _product; set => SetProperty(ref _product, value); }
        public DateTime? DueDate { get => _dueDate; set => SetProperty(ref _dueDate, value); }
        public double? QtyRequested { get => _qtyRequested; set => SetProperty(ref _qtyRequested, value); }
        public double? QtyProduced { get => _qtyProduced; set => SetProperty(ref _qtyProduced, value); }
        public Code ProductionStatus { get => _productionStatus; set => SetProperty(ref _productionStatus, value); }
        public DateTime CreatedDate { get => _createdDate; set => SetProperty(ref _createdDate, value); }
        public ProductionProductAttribute ProductionProductAttribute { get => _productionProductAttribute; set => SetProperty(ref _productionProductAttribute, value); }
        public ProductionProcessAttribute ProductionProcessAttribute { get => _productionProcessAttribute; set => SetProperty(ref _productionProcessAttribute, value); }
        /// <summary>
        /// EquipmentCode is a plain string, not a Code, so it is not tied to any code list.
        /// </summary>
        public string EquipmentCode { get => _equipmentCode; set => SetProperty(ref _equipmentCode, value); }
        public ObservableCollection<ProductionOrder> ProductionOrderList { get => _productionOrderList; set => SetProperty(ref _productionOrderList, value); }
        public ObservableCollection<Conformity> ConformityList { get => _conformityList; set => SetProperty(ref _conformityList, value); }
    }
}
