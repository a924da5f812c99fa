using System;

namespace BELTATRO.Core.Common.Services
{
    /// <summary>Base of the services that read DataRows.</summary>
    public abstract class ServiceBase
    {
        /// <summary>A DataRow cell as double; DBNull or null gives null.</summary>
        protected static double? getDouble(object value)
        {
            if (value == null || value == DBNull.Value)
                return null;
            return Convert.ToDouble(value);
        }
    }
}
