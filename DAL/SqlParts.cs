using System.Collections.Generic;
using System.Linq;

namespace BELTATRO.DAL
{
    /// <summary>Column lists and paging shared by several DAL classes, and the upsert of a row by its keys.</summary>
    internal static class SqlParts
    {
        public const string Product = @"p.product_id, p.product_number, p.product_name, p.product_type1_id, p.product_type2_id, p.product_description,
            p.uom_id, p.unit_decimal_point";
        public const string SalesOrder = @"o.sales_order_id, o.sales_order_number, o.customer_id, o.customer_order_number, o.ordered_date,
            o.requested_delivery_date, o.delivered_date, o.invoiced_date, o.taxable, o.total_price, o.total_tax, o.created_date, o.modified_date";
        public const string Customer = "c.customer_id, c.customer_name, c.customer_description";
        public const string WoodPattern = "w.wood_pattern_id, w.wood_pattern_code, w.wood_pattern_description";
        public const string AppUser = "u.app_user_id, u.user_account, u.name, u.email, u.employee_number, u.organizational_unit_id";
        public const string QualityCheckList = @"l.quality_check_list_id, l.quality_check_list_name, l.quality_check_list_description,
            l.created_date, l.modified_date, l.deleted_flag";
        public const string QualityCheckPoint = @"p.quality_check_point_id, p.quality_check_point_name, p.quality_check_point_instruction, p.quality_result_type_id,
            p.quality_value_type_id, p.tolerance_min, p.tolerance_max, p.created_date, p.modified_date, p.deleted_flag";
        public const string QualityValue = "v.quality_value_id, v.quality_value_type_id, v.quality_value_name, v.is_passed";
        public const string Vendors = "SELECT v.vendor_id, v.vendor_name, v.vendor_description FROM vendor v ORDER BY v.vendor_name, v.vendor_id;";

        /// <summary>A page of the rows of filter (a FROM ... WHERE), then total_row_count (of total) and filtered_row_count.</summary>
        public static string Page(string columns, string filter, string orderBy, string total)
        {
            return "SELECT " + columns + " " + filter + " ORDER BY " + orderBy + " LIMIT @rowCount OFFSET @offset;" + Counts(total, filter);
        }

        public static string Counts(string total, string filter)
        {
            return "SELECT (SELECT count(*)::int " + total + ") AS total_row_count, (SELECT count(*)::int " + filter + ") AS filtered_row_count;";
        }

        /// <summary>The pairs of more, then rowCount and offset of the page (1-based).</summary>
        public static object[] PageParameters(uint pageNumber, uint pageRowCount, params object[] more)
        {
            return more.Concat(new object[] { "rowCount", (long)pageRowCount, "offset", ((long)pageNumber - 1) * pageRowCount }).ToArray();
        }

        /// <summary>The product attribute columns in the order the services pass their values.</summary>
        public static readonly string[] ProductAttribute = Material(1).Concat(Material(2)).Concat(new[] { "partial_adhesive_standard", "coating_type_id",
            "coating_others", "paper_tube_type_id", "foil_standard", "number_of_foil" }).ToArray();

        /// <summary>The process attribute columns in the order the services pass their values.</summary>
        public static readonly string[] ProcessAttribute = { "equipment_type_id", "cylinder_phi", "cylinder_size1", "cylinder_size2", "cylinder_size3",
            "scale_down_rate", "space_vertical", "space_horizontal", "roll_type_id", "cutting_type_id", "print_width", "sheet_per_set", "arrangement",
            "backsheet_numbering", "engraving_type_id", "printing_resolution_id", "dot_density_id" };

        private static IEnumerable<string> Material(int n)
        {
            string m = "material" + n;
            return new[] { m + "_type_id", m + "_backsheet_type_id", m + "_adhesive_type_id", m + "_vendor_id", m + "_width", m + "_height",
                m + "_number_of_colors", m + "_material_width", m + "_cmyk" }.Concat(Enumerable.Range(1, 10).Select(i => m + "_color" + i));
        }

        /// <summary>
        /// INSERT ... ON CONFLICT (keys) DO UPDATE ... RETURNING id: one row per key, written from parameters named after the
        /// columns and app_user_id. With emptyText a null text (colors and the free-text standards) is stored as ''.
        /// </summary>
        public static string Upsert(string table, string id, string keys, string[] columns, bool emptyText)
        {
            string[] all = keys.Split(", ").Concat(columns).ToArray();
            return "INSERT INTO " + table + " (" + string.Join(", ", all) + ", created_by, modified_by) VALUES ("
                + string.Join(", ", all.Select(c => emptyText && IsText(c) ? "coalesce(@" + c + "::text, '')" : "@" + c))
                + ", @app_user_id, @app_user_id) ON CONFLICT (" + keys + ") DO UPDATE SET "
                + string.Join(", ", columns.Select(c => c + " = EXCLUDED." + c)) + ", modified_by = EXCLUDED.modified_by, modified_date = now() RETURNING " + id;
        }

        private static bool IsText(string column)
        {
            return column.Contains("_color") && !column.EndsWith("colors") || column.EndsWith("_standard") || column == "coating_others";
        }

        /// <summary>name, value, ... pairs for DataAccess from the column names and their values, then the extra pairs.</summary>
        public static object[] Parameters(string[] columns, object[] values, params object[] more)
        {
            return columns.Zip(values, (c, v) => new[] { c, v }).SelectMany(p => p).Concat(more).ToArray();
        }
    }
}
