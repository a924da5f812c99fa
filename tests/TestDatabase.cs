using System;
using System.Runtime.CompilerServices;
using BELTATRO.Core.Services;
using BELTATRO.DAL;
using BELTATRO.DAL.Service;

namespace BELTATRO.Module.Production.Tests
{
    /// <summary>Points the DAL at the test database (tests/run.sh exports BELTATRO_DB) and builds the shared parts as the Shell does.</summary>
    internal static class TestDatabase
    {
        [ModuleInitializer]
        internal static void Init()
        {
            DataAccess.ConnectionString = Environment.GetEnvironmentVariable("BELTATRO_DB")
                ?? "Host=127.0.0.1;Username=postgres;Database=beltatro";
        }

        internal static CodeService CodeService => new CodeService(new CodeDAL());

        /// <summary>A name no other test run has used.</summary>
        internal static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
