// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclareService4 : IAutoDeclareService3
    {
        IAutoDeclare[] Invoke2(object projectHandle, object objectGuid, object text, bool arg3, object defaultBoxType, object arg5);
    }
}
