// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMetaObject : PELTELOR.ElreVia.Core.Objects.IObject, PELTELOR.ElreVia.Core.Objects.IArchivable
    {
        System.Guid ObjectGuid { get; }

        string Name { get; }

        int ProjectHandle { get; }

        PELTELOR.ElreVia.Core.Objects.IObjectProperty[] Properties { get; }

        PELTELOR.ElreVia.Core.Objects.IObject Object { get; }

        System.Guid ParentObjectGuid { get; }

        bool IsToModify { get; }

        int Index { get; }

        System.Guid[] SubObjectGuids { get; }

        bool ContainsObjects { get; }

        System.Guid Namespace { get; }

        object GetObjects(object communicationChannel);

        PELTELOR.ElreVia.Core.Objects.IObjectProperty GetProperty(System.Guid visualPropertyGuid);

        void RemoveProperty(System.Guid propertyGuid);

        void AddProperty(PELTELOR.ElreVia.Core.Objects.IObjectProperty property);

        object Clone();

        PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject();
    }
}
