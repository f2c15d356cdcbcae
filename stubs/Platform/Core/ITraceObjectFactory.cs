// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITraceObjectFactory
    {
        PELTELOR.ElreVia.Core.Online.ITraceMgrVariable CreateTraceMgrVariable();

        object CreateTraceMgrPacket();
        bool AcceptsParent(PELTELOR.ElreVia.Core.Objects.IObject objPar);
    }
}
