// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPastedObject2 : IPastedObject
    {
        /// <summary>The guid the object had where it was copied.</summary>
        Guid OldObjectGuid { get; }

        /// <summary>The parent the object had where it was copied.</summary>
        Guid OldParentSVNodeGuid { get; }

        /// <summary>The parent the object had where it was copied, when that is in the same project.</summary>
        Guid SrcParentSVNodeGuid { get; }

        int SrcChildIndex { get; }

        void ChangeName(string stName);

        void RemoveProperty(Guid propertyGuid);
    }
}
