// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The meta data of an object of a project, read without loading the object.</summary>
    public interface IMetaObjectStub
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        string Name { get; }

        Guid ParentObjectGuid { get; }

        Type ObjectType { get; }

        Type[] EmbeddedObjectTypes { get; }

        Guid[] SubObjectGuids { get; }

        bool OrderedSubObjects { get; }

        int Index { get; }

        Guid Namespace { get; }

        IObjectProperty[] Properties { get; }

        IObjectProperty GetProperty(Guid propertyGuid);
    }
}
