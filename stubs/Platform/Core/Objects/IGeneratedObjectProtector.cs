// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IGeneratedObjectProtector
    {
        void CheckPermissionToModify(object editor, MetaObjectCancelEventArgs args);
    }
}
