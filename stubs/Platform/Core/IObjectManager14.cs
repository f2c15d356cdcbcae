// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IObjectManager14 : PELTELOR.ElreVia.Core.IObjectManager13
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.ProjectClosingEventArgs> ProjectClosing;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventArgs> ObjectRemoved;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectEventArgs> ObjectAdded;

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject meta, bool arg1, object editor);

        bool UpgradeStorageProfileWithUserInteraction(int nProj, System.Guid gd);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(int nProj, System.Guid gd);

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetMetaObjectStub(int projectHandle, System.Guid parentObjectGuid);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead(int projectHandle, System.Guid objectGuid);

        System.Guid[] GetAllObjects(object projectHandle);

        bool ExistsObject(int nProj, System.Guid gdObj);

        bool GetProfile(int iProjectHandle, out PELTELOR.ElreVia.Core.Components.Profile profile, out string stCompleteId);

        void ForceUpgradeStorageProfile(object projectHandle);
    }
}
