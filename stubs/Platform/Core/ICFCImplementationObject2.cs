// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICFCImplementationObject2 : PELTELOR.ElreVia.CFCObject.ICFCImplementationObject
    {
        object CanvasSize { get; set; }

        bool AutoSizeCanvas { get; set; }
    }
}
