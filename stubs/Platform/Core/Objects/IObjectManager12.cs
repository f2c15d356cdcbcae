// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager12 : IObjectManager11
    {

        void ForceUpgradeStorageProfile(int nProjectHandle);

        bool GetProfile(int nProjectHandle, out Profile primaryProfile, out string sStorageProfile);

        Guid AddObject(int nProjectHandle, object objectGuid, Guid arg2, IDeviceObject childDevice, string sName, int i);

        IMetaObject GetObjectToModify(object metaObject);
    }
}
