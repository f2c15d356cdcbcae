// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMetaObjectStub : IModuleInstanceObject, IProject, IVar, IGeneratorFactory, IComposerExtension, IPSNode, IIoMapping, IDecl, IModuleInstance, IModuleSlotObject, ITreeTableNode, IModuleInstRef
    {
        Guid ParentObjectGuid { get; }

        string Name { get; }

        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        Type ObjectType { get; }

        Type[] EmbeddedObjectTypes { get; }

        Guid[] SubObjectGuids { get; }

        int Index { get; }

        IObjectProperty[] Properties { get; }

        string InitialValue { get; }

        string Value { get; }

        bool OrderedSubObjects { get; }

        Guid Namespace { get; }

        string SlotId { get; }

        object GetProperty(Guid gdProp);

        IEnumerable<IMetaObjectStub> EnumChildrenOrdered();

        object GetRelativePath(object arg0);

        T Resolve<T>();
    }
}
