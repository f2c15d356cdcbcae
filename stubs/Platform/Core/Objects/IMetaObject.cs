// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMetaObject : IObject, IArchivable
    {
        Guid ObjectGuid { get; }

        string Name { get; }

        int ProjectHandle { get; }

        IObjectProperty[] Properties { get; }

        IObject Object { get; }

        Guid ParentObjectGuid { get; }

        bool IsToModify { get; }

        int Index { get; }

        Guid[] SubObjectGuids { get; }

        bool ContainsObjects { get; }

        Guid Namespace { get; }

        object GetObjects(object communicationChannel);

        IObjectProperty GetProperty(Guid visualPropertyGuid);

        void RemoveProperty(Guid propertyGuid);

        void AddProperty(IObjectProperty property);

        object Clone();

        IDeviceObject GetDeviceObject();
    }
}
