// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ICFCImplementationObject2 : ICFCImplementationObject
    {
        System.Drawing.Size CanvasSize { get; set; }

        bool AutoSizeCanvas { get; set; }
    }
}
