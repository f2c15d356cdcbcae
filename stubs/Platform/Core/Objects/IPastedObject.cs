// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object being pasted: its new guid, name and parent, its object and properties.</summary>
    public interface IPastedObject
    {
        Guid ObjectGuid { get; }

        string Name { get; }

        Guid ParentSVNodeGuid { get; set; }

        IObject Object { get; set; }

        IObjectProperty[] Properties { get; }

        /// <summary>The index below the parent where the object is pasted.</summary>
        int PastePosition { get; set; }
    }
}
