// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IExternalReference
    {
        PELTELOR.ElreVia.ProfinetIO.GSDML.IName Name { get; }

        IPointerLocation PointerLocation { get; }
    }
}
