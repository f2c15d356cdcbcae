// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPastedObject2 : IPastedObject
    {
        object SrcChildIndex { get; }

        Guid SrcParentSVNodeGuid { get; }

        Guid OldObjectGuid { get; }

        object OldParentSVNodeGuid { get; }

        void ChangeName(string stUniqueName);

        void RemoveProperty(Guid arg0);
    }
}
