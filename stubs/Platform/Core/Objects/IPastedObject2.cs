// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPastedObject2 : IPastedObject
    {
        object SrcChildIndex { get; }

        object PastePosition { get; set; }

        Guid SrcParentSVNodeGuid { get; }

        Guid ParentSVNodeGuid { get; set; }

        IObject Object { get; }

        string Name { get; }

        Guid ObjectGuid { get; }

        Guid OldObjectGuid { get; }

        object OldParentSVNodeGuid { get; }

        void ChangeName(string stUniqueName);

        void RemoveProperty(Guid arg0);
    }
}
