// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.Core.Online
{
    public class ProfileUnitDiagTypeItemTRef : ValueItemReferenceT
    {
    }
}
