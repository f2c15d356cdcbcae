// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IBoxTreeBox6 : IBoxTreeBox5, INWLItem
    {
        object[] InputFlags { get; }

        PELTELOR.ElreVia.Core.Objects.IEno Eno { get; }

        PELTELOR.ElreVia.Core.Objects.IEn En { get; }

        object Id { get; }

        object[] InputItemList { get; }

        void SetInputFlag(int indexInParent, IFlags2 inputFlags);
    }
}
