// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFrameElementBase
    {
        void SetVisuIndex(object clientData, short arg1, object globalContext);
    }
}
