// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager17 : PELTELOR.ElreVia.Core.Objects.IObjectManager16
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.ProjectSavingEventArgs> ProjectSaving;

        object GetX509CircleOfTrust(object projectHandle);

        PELTELOR.ElreVia.Core.Objects.IObjectToRead GetObjectToRead(object handle, object objectGuid);

        bool ExistsObject(object handle, object objectGuid);
    }
}
