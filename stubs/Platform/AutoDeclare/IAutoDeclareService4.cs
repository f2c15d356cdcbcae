// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclareService4 : PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService3
    {
        PELTELOR.ElreVia.AutoDeclare.IAutoDeclare[] Invoke2(object projectHandle, object objectGuid, object text, bool arg3, object defaultBoxType, object arg5);
    }
}
