/*
 * Pairs a file name with its update date as plain auto-properties.
 */
using System;
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Production.Models
{
    public class FileRead : ModelBase
    {
        public string FileName { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
