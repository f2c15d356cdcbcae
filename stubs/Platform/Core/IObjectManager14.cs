// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IObjectManager14 : IObjectManager13
    {
        event EventHandler<ProjectClosingEventArgs> ProjectClosing;

        event EventHandler<ObjectRemovedEventArgs> ObjectRemoved;

        event EventHandler<ObjectEventArgs> ObjectAdded;

        void SetObject(IMetaObject meta, bool arg1, object editor);

        bool UpgradeStorageProfileWithUserInteraction(int nProj, Guid gd);

        IMetaObject GetObjectToModify(int nProj, Guid gd);

        IMetaObjectStub GetMetaObjectStub(int projectHandle, Guid parentObjectGuid);

        IMetaObject GetObjectToRead(int projectHandle, Guid objectGuid);

        Guid[] GetAllObjects(object projectHandle);

        bool ExistsObject(int nProj, Guid gdObj);

        bool GetProfile(int iProjectHandle, out Profile profile, out string stCompleteId);

        void ForceUpgradeStorageProfile(object projectHandle);
    }
}
