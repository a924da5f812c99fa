/*
 * Sets up the test database connection once, before any test runs, and gives tests ready-wired
 * services plus helpers that insert rows directly. The module initializer sets the connection
 * string before any code in the module executes, so every DAL and every Scalar call uses it. Each
 * service property builds brand-new DAL and code-list objects on every access. As a result,
 * callers share only the database and the fixed acting user. The helpers use Unique names so that
 * rows from different runs do not collide.
 */
using System;
using System.Runtime.CompilerServices;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Models;
using BELTATRO.Core.Production.Models;
using BELTATRO.Core.Services;
using BELTATRO.DAL;
using BELTATRO.DAL.Service;
using BELTATRO.Module.Production.Services;
using Npgsql;

namespace BELTATRO.Module.Production.Tests
{
    /// <summary>Points the DAL at the test database (tests/run.sh exports BELTATRO_DB), builds the shared parts as the Shell does
    /// and writes the rows several tests need.</summary>
    internal static class TestDatabase
    {
        /// <summary>
        /// The acting user passed to every service write made here; only its ID is set.
        /// </summary>
        private static readonly AppUser User = new AppUser { AppUserID = 1 };

        [ModuleInitializer]
        internal static void Init()
        {
            // The BELTATRO_DB variable wins when it is set; otherwise a local postgres database is
            // used.
            DataAccess.ConnectionString = Environment.GetEnvironmentVariable("BELTATRO_DB")
                ?? "Host=127.0.0.1;Username=postgres;Database=beltatro";
        }

        /// <summary>
        /// A getter, not a stored field: each access builds a separate CodeService over a new
        /// CodeDAL, so each code list below gets its own.
        /// </summary>
        internal static CodeService CodeService => new CodeService(new CodeDAL());

        internal static ManufacturingProcessService ManufacturingProcessService => new ManufacturingProcessService(new ManufacturingProcessDAL(),
            new ProcessTypeCodes(CodeService), new ProcessAttributeCodes(CodeService), new ExtraAttributeValueTypeCodes(CodeService), CodeService);

        internal static ProductManufacturingProcessService ProductManufacturingProcessService => new ProductManufacturingProcessService(
            new ProductManufacturingProcessDAL(), new UOMCodes(CodeService), new ProcessTypeCodes(CodeService), new ProcessAttributeCodes(CodeService),
            new ProductType1Codes(CodeService), new ProductType2Codes(CodeService), new ProductionBOMTypeCodes(CodeService), new UnitPeriodCodes(CodeService),
            CodeService, new QualityResultTypeCodes(CodeService), new QualityValueTypes(CodeService));

        /// <summary>
        /// The three code lists come from the caller, so the caller holds the same instances the
        /// service is built with.
        /// </summary>
        internal static SalesProductionService SalesProductionService(MaterialTypeCodes materialTypes, ProductionOrderStatusCodes statuses, EngravingTypeCodes engravingTypes)
        {
            // One CodeService is read once and shared by every code list built inside this method.
            var cs = CodeService;
            return new SalesProductionService(new SalesProductionDAL(), new ProductionOrderDAL(), new ProductDAL(),
                new SalesOrderService(new SalesOrderDAL(), new ProductType1Codes(cs), new ProductType2Codes(cs), new UOMCodes(cs)),
                new UOMCodes(cs), new ProductType1Codes(cs), new ProductType2Codes(cs), new ProductionStatusCodes(cs), materialTypes,
                new BackSheetTypeCodes(cs), new AdhesiveTypeCodes(cs), new CoatingTypeCodes(cs), new IsPartialAdhesiveCodes(cs), new PaperTubeTypeCodes(cs),
                new FoilTypeCodes(cs), new EquipmentTypeCodes(cs), new RollTypeCodes(cs), new CuttingTypeCodes(cs), statuses, engravingTypes,
                new PrintingResolutionCodes(cs), new DotDensityCodes(cs));
        }

        /// <summary>A name no other test run has used.</summary>
        internal static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>Runs sql with its values given as name, value, ... and returns the int it yields (for rows no service of the program writes).</summary>
        internal static int Scalar(string sql, params object[] nameValues)
        {
            // A new connection per call, disposed afterwards; with no transaction opened here,
            // each statement stands on its own.
            using (var connection = new NpgsqlConnection(DataAccess.ConnectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                // Reads the arguments as pairs, with the name at i and the value at i + 1; for
                // example ("n", "x", "t", null) adds @n = "x" and @t = null.
                for (int i = 0; i < nameValues.Length; i += 2)
                    command.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                // This unboxes to int, so the query must return a 4-byte integer; a bare count(*)
                // returns bigint and fails here, which is why callers add ::int.
                return (int)command.ExecuteScalar();
            }
        }

        /// <summary>A product (no service of the program writes them), named by its number.</summary>
        internal static Product NewProduct(string number, string type2 = null)
        {
            // The number is both product_number and product_name. Type1 and UOM are looked up by
            // the code names 'Product' and 'EA'. A null type2 is sent as DBNull, so the subquery
            // matches nothing and product_type2_id is stored as NULL.
            return new Product { ProductNumber = number, ProductID = Scalar(@"INSERT INTO product (product_number, product_name, product_type1_id, product_type2_id, uom_id)
                SELECT @n, @n, (SELECT code_id FROM code WHERE code_name = 'Product'), (SELECT code_id FROM code WHERE code_name = @t),
                    (SELECT code_id FROM code WHERE code_name = 'EA') RETURNING product_id", "n", number, "t", (object)type2 ?? DBNull.Value) };
        }

        /// <summary>A sales order (no service of the program writes them) of a new customer named by the order's number.</summary>
        internal static SalesOrder NewSalesOrder(string number, DateTime orderedDate)
        {
            // The customer is inserted first because its ID is needed by the order insert.
            int customer = Scalar("INSERT INTO customer (customer_name) VALUES (@n) RETURNING customer_id", "n", number);
            return new SalesOrder { SalesOrderNumber = number, Customer = new Customer { CustomerID = customer }, SalesOrderID = Scalar(
                "INSERT INTO sales_order (sales_order_number, customer_id, ordered_date) VALUES (@n, @c, @d) RETURNING sales_order_id", "n", number, "c", customer, "d", orderedDate) };
        }

        internal static ManufacturingProcess NewProcess(bool isQualityCheckRequired)
        {
            // Takes the first process type in the list, whichever that is, and gives the process a
            // fresh unique name.
            var process = new ManufacturingProcess { ManufacturingProcessName = Unique("mp"), ManufacturingProcessType = new ProcessTypeCodes(CodeService).ListOfCodes[0],
                IsQualityCheckRequired = isQualityCheckRequired };
            // The same object is returned after the add, carrying whatever the service set on it.
            ManufacturingProcessService.AddManufacturingProcess(process, User);
            return process;
        }

        internal static QualityCheckList NewCheckList()
        {
            // Only the name is set before the service adds it.
            var list = new QualityCheckList { QualityCheckListName = Unique("L") };
            new QualityCheckListService(new QualityCheckListDAL(), new QualityResultTypeCodes(CodeService), new QualityValueTypes(CodeService)).AddQualityCheckList(list, User);
            return list;
        }
    }
}
