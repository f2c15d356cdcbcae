// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataListW : IModuleDataList
    {
        IModuleDataElem Get(int idx);

        void Set(int idx, IModuleDataElem elem);

        void Insert(int idx, IModuleDataElem elem);

        void Clear();

        void Remove(int idx);
    }
}
