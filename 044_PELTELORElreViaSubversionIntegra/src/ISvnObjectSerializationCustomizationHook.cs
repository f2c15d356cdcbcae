using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Where a parameter is passed by ref (obj, and in InterceptWrite also objectGuid,
    /// objectTypeGuid and Name), assigning it replaces the caller's value. The IList parameters are
    /// passed by value, so changes must be made to the list contents in place; assigning a new list
    /// has no effect outside the hook. InterceptWrite is the only hook here that can change the
    /// Guids and name of what is written. InterceptPropertyRead and InterceptPropertyReplacement
    /// can only edit the lists and objects they receive.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnObjectSerializationCustomizationHook
	{
        /// <summary>
        /// Allows externals, e.g. to replace an already created object instance (like meta
        /// data objects or other interna) while a project is deserialized from the underlying storage..
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project</param>
        /// <param name="objectGuid">GUID of the object</param>
        /// <param name="objectTypeGuid">type GUID of the object</param>
        /// <param name="Name">name of the object</param>
        /// <param name="embeddedTypeGuids">list of GUIDs of embedding objects</param>
        /// <param name="obj">the currently deserialized object instance</param>
        void InterceptObjectRead( int nProjectHandle,
            Guid objectGuid, Guid objectTypeGuid, string Name, IList<Guid> embeddedTypeGuids,
            ref IObject obj );

        /// <summary>
        /// Allows to customize custom properties before they are introduced into
        /// the object model tree.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project</param>
        /// <param name="objectGuid">GUID of the object</param>
        /// <param name="objectTypeGuid">type GUID of the object</param>
        /// <param name="Name">name of the object</param>
        /// <param name="embeddedTypeGuids">list of GUIDs of embedding objects</param>
        /// <param name="properties">property/value pairs</param>
        void InterceptPropertyRead( int nProjectHandle,
            Guid objectGuid, Guid objectTypeGuid, string Name, IList<Guid> embeddedTypeGuids,
            IList<IObjectProperty> properties );

        /// <summary>
        /// Allows to merge two differing instances of the same object/property pair and propose
        /// a third one as a substitute for the object which will be introduced into the object model
        /// instead of the existing one.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project</param>
        /// <param name="ObjectGuid">GUID of the object</param>
        /// <param name="newObj">the new instance that is to be introduced</param>
        /// <param name="existingProperties">properties of the object since they refer to the same object, but the existing object has different version than new instance</param>
        /// <param name="newProperties">properties of the object since they refer to the same object, but the existing object has different version than new instance</param>
        void InterceptPropertyReplacement( int nProjectHandle,
            Guid ObjectGuid, IObject newObj,
            IList<IObjectProperty> existingProperties, IList<IObjectProperty> newProperties );

        /// <summary>
        /// Allows to customize object name, type Guid, custom properties and embedded object data
        /// before they are going to be written to storage
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project to write</param>
        /// <param name="objectGuid">Objects GUID</param>
        /// <param name="objectTypeGuid">Objects type Guid</param>
        /// <param name="Name">name of the object</param>
        /// <param name="embeddedTypeGuids">Type information of embedding objects</param>
        /// <param name="obj">The object instance</param>
        /// <param name="properties">custom properties</param>
        void InterceptWrite( int nProjectHandle,
            ref Guid objectGuid, ref Guid objectTypeGuid, ref string Name, IList<Guid> embeddedTypeGuids, ref IObject obj, IList<IObjectProperty> properties );
    }
}
