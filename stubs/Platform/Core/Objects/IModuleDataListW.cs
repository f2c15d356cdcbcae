// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataListW : IModuleDataElem
    {
        int NumElems { get; }

        void Remove(int idx);
    }
}
