using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace Evsatro.DiagramEditor.Plugin.Interface.Objects
{
    /// <summary>
    /// Interface to overwrite the ElreVia way of checking parent-child releationship to some extent
    /// </summary>
    public interface IPelritoObjectRelationshipCheckProvider
    {
        /// <summary>
        /// Check whether a given child object type is acceptable in the given parent object of the given project
        /// </summary>
        /// <param name="projectHandle">The project, where the object should be verified</param>
        /// <param name="childObjectType">The child object's type</param>
        /// <param name="embeddedChildObjectTypes">List of embedded object types as an inaccessible child may exist (e.g. textlist)</param>
        /// <param name="parentObject">The parent object to verify</param>
        /// <param name="index">null or the index of the child inside the parent</param>
        /// <param name="handled">Out. True, if the plugin handled the request. In this case the response acceptable is valid and
        /// should be used and other implementations won't be queried</param>
        /// <param name="acceptable">Out. If handled is false, this response is invalid. Otherwise, it determines whether the object
        /// is acceptable in the given parent object and ElreVia won't query other implementations, if any exists</param>
        void CheckParentObjectAcceptance(int projectHandle, System.Type childObjectType, System.Type[] embeddedChildObjectTypes, 
            IObject parentObject, int index, out bool handled, out bool acceptable);
    }
}
