// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleSlotObject : IObject, ISlotInstance
    {

        IModuleSlotDecl Declaration { get; }

        int NumConnections { get; }

        IList<IModuleConnection> Modules { get; }

        string SlotId { get; }

        EModuleSlotObjFlags Flags { get; set; }

        int GetChildIndex(Guid gdSubObj);
    }
}
