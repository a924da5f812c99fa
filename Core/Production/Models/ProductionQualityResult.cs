/*
 * Summary of one check date's tested and failed quantities with a failure percentage, stored as
 * given, not computed here.
 */
using System;
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Production.Models
{
    public class ProductionQualityResult : ModelBase
    {
        public DateTime QualityCheckDate { get; set; }
        public double TestedQty { get; set; }
        public double FailedQty { get; set; }
        public double FailedPercentage { get; set; }
    }
}
