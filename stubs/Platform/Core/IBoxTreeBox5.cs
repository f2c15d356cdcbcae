// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IBoxTreeBox5 : IBoxTreeBox4
    {
        PELTELOR.ElreVia.Core.Objects.IEno Eno { get; }

        PELTELOR.ElreVia.Core.Objects.IEn En { get; }
    }
}
