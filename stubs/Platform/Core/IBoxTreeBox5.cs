// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IBoxTreeBox5 : IBoxTreeBox4
    {
        IEno Eno { get; }

        IEn En { get; }
    }
}
