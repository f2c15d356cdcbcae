// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project with its meta data: guid, name, place in the tree and properties.</summary>
    public interface IMetaObject : IGenericObject
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        IObject Object { get; }

        string Name { get; }

        Guid Namespace { get; }

        Guid[] SubObjectGuids { get; }

        /// <summary>Whether the object has sub-objects.</summary>
        bool ContainsObjects { get; }

        bool OrderedSubObjects { get; }

        int Index { get; }

        Guid ParentObjectGuid { get; }

        /// <summary>Whether this is the copy handed out to be modified (else it is to read).</summary>
        bool IsToModify { get; }

        IObjectProperty[] Properties { get; }

        IObjectProperty GetProperty(Guid propertyGuid);

        void AddProperty(IObjectProperty property);

        void RemoveProperty(Guid propertyGuid);
    }
}
