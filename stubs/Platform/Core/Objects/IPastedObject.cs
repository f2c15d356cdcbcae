// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.MethodObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPastedObject
    {
        string Name { get; }

        Guid ParentSVNodeGuid { get; set; }

        object PastePosition { get; set; }

        IProperties Properties { get; }

        IPOUMethodObject Object { get; set; }

        Guid ObjectGuid { get; }
    }
}
