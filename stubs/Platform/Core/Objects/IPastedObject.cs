// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// An object on its way into the structured view; interceptors may replace it.
    /// </summary>
    public interface IPastedObject
    {
        string Name { get; }

        Guid ObjectGuid { get; }

        Guid ParentSVNodeGuid { get; set; }

        object PastePosition { get; set; }

        IProperties Properties { get; }

        IObject Object { get; set; }
    }
}
