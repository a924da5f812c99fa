using BELTATRO.Core.Distribution.Interfaces;
using BELTATRO.Core.Interfaces;

namespace BELTATRO.Core.Services
{
    /// <summary>The inventory part of the program; the module injects it and calls none of its members.</summary>
    public class InventoryService : IInventoryService
    {
    }

    /// <summary>The privilege part of the program; the module injects it and calls none of its members.</summary>
    public class PrivilegeService : IPrivilegeService
    {
    }
}
