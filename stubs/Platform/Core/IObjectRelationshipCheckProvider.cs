// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Asked by the object manager whether an object may go under a parent; a provider that does
    /// not handle the case leaves the decision to the others.
    /// </summary>
    public interface IObjectRelationshipCheckProvider
    {
        void CheckParentObjectAcceptance(int projectHandle, IObject obj, IObject parentObject, out bool handled, out bool acceptable);

        void CheckParentObjectAcceptance(int projectHandle, Type childObjectType, Type[] embeddedChildObjectTypes, IObject parentObject, int index, out bool handled, out bool acceptable);

        void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool handled, out int result);
    }
}
