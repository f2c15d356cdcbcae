// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMetaObjectStub : PELTELOR.ElreVia.Composer.IModuleInstanceObject, PELTELOR.ElreVia.Core.IProject, PELTELOR.ElreVia.Composer.IVar, PELTELOR.ElreVia.Composer.IGeneratorFactory, PELTELOR.ElreVia.Composer.IComposerExtension, PELTELOR.ElreVia.Core.Objects.IPSNode, PELTELOR.ElreVia.Composer.IIoMapping, PELTELOR.ElreVia.Composer.IDecl, PELTELOR.ElreVia.Composer.IModuleInstance, PELTELOR.ElreVia.Composer.IModuleSlotObject, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode, PELTELOR.ElreVia.Utilities.IModuleInstRef
    {
        System.Guid ParentObjectGuid { get; }

        string Name { get; }

        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        System.Type ObjectType { get; }

        System.Type[] EmbeddedObjectTypes { get; }

        System.Guid[] SubObjectGuids { get; }

        int Index { get; }

        PELTELOR.ElreVia.Core.Objects.IObjectProperty[] Properties { get; }

        string InitialValue { get; }

        string Value { get; }

        bool OrderedSubObjects { get; }

        System.Guid Namespace { get; }

        string SlotId { get; }

        object GetProperty(System.Guid gdProp);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> EnumChildrenOrdered();

        object GetRelativePath(object arg0);

        T Resolve<T>();
    }
}
