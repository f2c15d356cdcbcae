// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ISlotInstance
    {
        IList<IModuleConnection> Modules { get; }

        string SlotId { get; }
    }
}
