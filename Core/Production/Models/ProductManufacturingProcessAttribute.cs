/*
 * One attribute value on a product's process step: the code type it draws from, either a chosen
 * code or free text, and a view of candidate codes. Filter has the Predicate<object> shape an
 * ICollectionView filter takes.
 */
using System.ComponentModel;
using BELTATRO.Core.Classes;
using BELTATRO.Core.Codes;

namespace BELTATRO.Core.Production.Models
{
    public class ProductManufacturingProcessAttribute : ModelBase
    {
        private int _productManufacturingProcessAttributeID;
        private CodeType _subCodeType;
        private Code _processAttributeValue;
        private string _processAttributeTextValue;
        private ICollectionView _processAttributeValues;

        public int ProductManufacturingProcessAttributeID { get => _productManufacturingProcessAttributeID; set => SetProperty(ref _productManufacturingProcessAttributeID, value); }
        public CodeType SubCodeType { get => _subCodeType; set => SetProperty(ref _subCodeType, value); }
        public Code ProcessAttributeValue { get => _processAttributeValue; set => SetProperty(ref _processAttributeValue, value); }
        public string ProcessAttributeTextValue { get => _processAttributeTextValue; set => SetProperty(ref _processAttributeTextValue, value); }
        public ICollectionView ProcessAttributeValues { get => _processAttributeValues; set => SetProperty(ref _processAttributeValues, value); }

        /// <summary>Keeps the codes of this attribute's sub code type.</summary>
        public bool Filter(object item)
        {
            Code code = item as Code;
            // Non-Code items fail, and so does every item while SubCodeType is null; with
            // SubCodeType.CodeTypeID 12, a code with SubCodeTypeID 12 passes and one with 13
            // fails.
            return code != null && _subCodeType != null && code.SubCodeTypeID == _subCodeType.CodeTypeID;
        }
    }
}
