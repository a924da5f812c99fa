/*
 * Turns the two-table DataSet returned by the data-access layer into SalesLineProcessAttribute
 * objects: a collection for a whole sales order, or a single object for one sales line. Both
 * methods first read table 1 into a local list of WoodPattern objects. They then read table 0 and
 * link each row to that list by wood_pattern_id. Nothing is cached between calls, so each call
 * queries the DAL again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using BELTATRO.Core.Distribution.Models;
using BELTATRO.Core.Production.Interfaces;

namespace BELTATRO.Module.Production.Services
{
    public class SalesLineProcessAttributeService : ISalesLineProcessAttributeService
    {
        //field
        private ISalesLineProcessAttributeDAL _salesLineProcessAttributeDAL; 

        //constructor
        public SalesLineProcessAttributeService(ISalesLineProcessAttributeDAL salesLineProcessAttributeDAL)
        {
            _salesLineProcessAttributeDAL = salesLineProcessAttributeDAL;
        }

        public ObservableCollection<SalesLineProcessAttribute> GetSalesLineProcessAttributesBySalesOrderID(SalesOrder salesOrder)
        {
            var salesLineProcessAttributesResult = new ObservableCollection<SalesLineProcessAttribute>();
            var woodPatterns = new List<WoodPattern>();

            var dataSet = _salesLineProcessAttributeDAL.GetSalesLineProcessAttributesBySalesOrderID(salesOrder.SalesOrderID);

            // Table 1 is read first so that the pattern list is complete before any table 0 row
            // looks up its pattern. List.Find returns null when no pattern has a matching ID.
            var dataTable = dataSet.Tables[1];
            foreach (DataRow r in dataTable.Rows)
            {
                woodPatterns.Add(new WoodPattern()
                {
                    WoodPatternID = r.Field<int>("wood_pattern_id"),
                    WoodPatternCode = r.Field<string>("wood_pattern_code"),
                    WoodPatternDescription = r.Field<string>("wood_pattern_description")
                });
            }

            dataTable = dataSet.Tables[0];
            foreach (DataRow r in dataTable.Rows)
            {
                salesLineProcessAttributesResult.Add(new SalesLineProcessAttribute()
                {
                    SalesLine = salesOrder.SalesLines.ToList().Find(sl => sl.SalesLineID == r.Field<int>("sales_line_id")),
                    WoodPattern = woodPatterns.Find(wp => wp.WoodPatternID == r.Field<int>("wood_pattern_id")),
                    ChangeableLabelText = r.Field<string>("changeable_label_text"),
                    SpecialNotes = r.Field<string>("special_notes")
                });
            }

            return salesLineProcessAttributesResult;
        }

        public SalesLineProcessAttribute GetSalesLineProcessAttributesBySalesLineID(SalesLine salesLine)
        {
            // If table 0 has no rows, the caller gets this empty default object rather than null,
            // and its SalesLine and WoodPattern stay unset.
            var salesLineProcessAttributesResult = new SalesLineProcessAttribute();
            var woodPatterns = new List<WoodPattern>();

            var dataSet = _salesLineProcessAttributeDAL.GetSalesLineProcessAttributesBySalesLineID(salesLine.SalesLineID);

            var dataTable = dataSet.Tables[1];
            foreach (DataRow r in dataTable.Rows)
            {
                woodPatterns.Add(new WoodPattern()
                {
                    WoodPatternID = r.Field<int>("wood_pattern_id"),
                    WoodPatternCode = r.Field<string>("wood_pattern_code"),
                    WoodPatternDescription = r.Field<string>("wood_pattern_description")
                });
            }

            dataTable = dataSet.Tables[0];
            foreach (DataRow r in dataTable.Rows)
            {
                salesLineProcessAttributesResult = new SalesLineProcessAttribute()
                {
                    SalesLine = salesLine,
                    WoodPattern = woodPatterns.Find(wp => wp.WoodPatternID == r.Field<int>("wood_pattern_id")),
                    ChangeableLabelText = r.Field<string>("changeable_label_text"),
                    SpecialNotes = r.Field<string>("special_notes")
                };
                // Only the first row of table 0 is used. Any further rows for the same line are
                // ignored.
                break;
            }

            return salesLineProcessAttributesResult;
        }
    }
}
