// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInputs
    {
        int Count { get; }

        void Insert(int r, ICFCPin pin);

        void RemoveAt(int r);

        object this[int r] { get; }
    }
}
