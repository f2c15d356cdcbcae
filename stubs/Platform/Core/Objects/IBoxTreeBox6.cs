// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IBoxTreeBox6 : IBoxTreeBox5
    {
        IFlags2[] InputFlags { get; }

        void SetInputFlag(int indexInParent, IFlags2 inputFlags);
    }
}
