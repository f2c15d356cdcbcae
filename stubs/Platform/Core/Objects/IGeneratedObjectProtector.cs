// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IGeneratedObjectProtector
    {
        void CheckPermissionToModify(object editor, PELTELOR.ElreVia.Core.Commands.MetaObjectCancelEventArgs args);
    }
}
