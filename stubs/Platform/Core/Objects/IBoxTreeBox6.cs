// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IBoxTreeBox6 : PELTELOR.ElreVia.Core.IBoxTreeBox5, PELTELOR.ElreVia.NWLObject.INWLItem
    {
        object[] InputFlags { get; }

        PELTELOR.ElreVia.Core.Objects.IEno Eno { get; }

        PELTELOR.ElreVia.Core.Objects.IEn En { get; }

        object Id { get; }

        object[] InputItemList { get; }

        void SetInputFlag(int indexInParent, PELTELOR.ElreVia.Core.IFlags2 inputFlags);
    }
}
