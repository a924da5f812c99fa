/*
 * Declares one subclass of Codes per code category, and each differs only in the category string
 * it hands to the base constructor. Constructing any of them runs ICodeService.GetAllCodes at
 * once. Each new instance therefore costs a query and arrives with ListOfCodes and ListOfCodeTypes
 * already filled. The string passed, not the class name, selects the category, so renaming a class
 * leaves its lookup unchanged.
 */
using BELTATRO.Core.Interfaces;

namespace BELTATRO.Core.Codes
{
    // Each list is one shared instance filled from the database under its category (code_type_name).

    public class UOMCodes : Codes { public UOMCodes(ICodeService codeService) : base(codeService, "UOM") { } }
    public class ProductType1Codes : Codes { public ProductType1Codes(ICodeService codeService) : base(codeService, "ProductType1") { } }
    /// <summary>
    /// IProductService.GetEntitiesBySearchText filters products by a productType2Code string, while
    /// Product.ProductType2 holds a whole Code.
    /// </summary>
    public class ProductType2Codes : Codes { public ProductType2Codes(ICodeService codeService) : base(codeService, "ProductType2") { } }
    /// <summary>
    /// ProductionStatus and ProductionOrderStatus are separate categories, each filled by its own
    /// query.
    /// </summary>
    public class ProductionStatusCodes : Codes { public ProductionStatusCodes(ICodeService codeService) : base(codeService, "ProductionStatus") { } }
    public class ProductionOrderStatusCodes : Codes { public ProductionOrderStatusCodes(ICodeService codeService) : base(codeService, "ProductionOrderStatus") { } }
    public class MaterialTypeCodes : Codes { public MaterialTypeCodes(ICodeService codeService) : base(codeService, "MaterialType") { } }
    /// <summary>
    /// The category string here is spelled BacksheetType, which differs in case from the class
    /// name, and it is the string that gets looked up.
    /// </summary>
    public class BackSheetTypeCodes : Codes { public BackSheetTypeCodes(ICodeService codeService) : base(codeService, "BacksheetType") { } }
    public class AdhesiveTypeCodes : Codes { public AdhesiveTypeCodes(ICodeService codeService) : base(codeService, "AdhesiveType") { } }
    public class CoatingTypeCodes : Codes { public CoatingTypeCodes(ICodeService codeService) : base(codeService, "CoatingType") { } }
    public class IsPartialAdhesiveCodes : Codes { public IsPartialAdhesiveCodes(ICodeService codeService) : base(codeService, "IsPartialAdhesive") { } }
    public class PaperTubeTypeCodes : Codes { public PaperTubeTypeCodes(ICodeService codeService) : base(codeService, "PaperTubeType") { } }
    public class FoilTypeCodes : Codes { public FoilTypeCodes(ICodeService codeService) : base(codeService, "FoilType") { } }
    public class EquipmentTypeCodes : Codes { public EquipmentTypeCodes(ICodeService codeService) : base(codeService, "EquipmentType") { } }
    public class RollTypeCodes : Codes { public RollTypeCodes(ICodeService codeService) : base(codeService, "RollType") { } }
    public class CuttingTypeCodes : Codes { public CuttingTypeCodes(ICodeService codeService) : base(codeService, "CuttingType") { } }
    public class EngravingTypeCodes : Codes { public EngravingTypeCodes(ICodeService codeService) : base(codeService, "EngravingType") { } }
    public class PrintingResolutionCodes : Codes { public PrintingResolutionCodes(ICodeService codeService) : base(codeService, "PrintingResolution") { } }
    public class DotDensityCodes : Codes { public DotDensityCodes(ICodeService codeService) : base(codeService, "DotDensity") { } }
    /// <summary>
    /// IManufacturingProcessDAL stores a process's type as an int processTypeID rather than as a
    /// Code.
    /// </summary>
    public class ProcessTypeCodes : Codes { public ProcessTypeCodes(ICodeService codeService) : base(codeService, "ProcessType") { } }
    /// <summary>
    /// IEquipmentDAL saves equipment status as an equipmentStatusID int. GetEquipments takes that
    /// filter as int?, so the filter may be left null.
    /// </summary>
    public class EquipmentStatusCodes : Codes { public EquipmentStatusCodes(ICodeService codeService) : base(codeService, "EquipmentStatus") { } }
    public class WorkerTypeCodes : Codes { public WorkerTypeCodes(ICodeService codeService) : base(codeService, "WorkerType") { } }
    public class OccurrenceTypeCodes : Codes { public OccurrenceTypeCodes(ICodeService codeService) : base(codeService, "OccurrenceType") { } }
    /// <summary>
    /// Conformity queries take the defective type as a CodeType, whereas defective reason and
    /// disposal record are passed as Code values.
    /// </summary>
    public class DefectiveTypeCodes : Codes { public DefectiveTypeCodes(ICodeService codeService) : base(codeService, "DefectiveType") { } }
    public class DefectiveReasonCodes : Codes { public DefectiveReasonCodes(ICodeService codeService) : base(codeService, "DefectiveReason") { } }
    public class DisposalRecordCodes : Codes { public DisposalRecordCodes(ICodeService codeService) : base(codeService, "DisposalRecord") { } }
    public class ProcessAttributeCodes : Codes { public ProcessAttributeCodes(ICodeService codeService) : base(codeService, "ProcessAttribute") { } }
    public class ExtraAttributeValueTypeCodes : Codes { public ExtraAttributeValueTypeCodes(ICodeService codeService) : base(codeService, "ExtraAttributeValueType") { } }
    public class ProductionBOMTypeCodes : Codes { public ProductionBOMTypeCodes(ICodeService codeService) : base(codeService, "ProductionBOMType") { } }
    public class UnitPeriodCodes : Codes { public UnitPeriodCodes(ICodeService codeService) : base(codeService, "UnitPeriod") { } }
    public class QualityResultTypeCodes : Codes { public QualityResultTypeCodes(ICodeService codeService) : base(codeService, "QualityResultType") { } }
    public class QualityCheckTypeCodes : Codes { public QualityCheckTypeCodes(ICodeService codeService) : base(codeService, "QualityCheckType") { } }
    public class QualityResultCodes : Codes { public QualityResultCodes(ICodeService codeService) : base(codeService, "QualityResult") { } }
    /// <summary>
    /// Its codes supply the culture names that CodeTranslation.Culture holds for each translation.
    /// </summary>
    public class CultureCodes : Codes { public CultureCodes(ICodeService codeService) : base(codeService, "Culture") { } }
    public class MenuLevelCodes : Codes { public MenuLevelCodes(ICodeService codeService) : base(codeService, "MenuLevel") { } }
}
