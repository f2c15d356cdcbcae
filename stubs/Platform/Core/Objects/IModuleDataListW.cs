// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataListW : PELTELOR.ElreVia.Composer.IModuleDataElem
    {
        int NumElems { get; }

        void Insert(int idx, PELTELOR.ElreVia.Composer.IModuleDataElem elem);

        void Remove(int idx);
    }
}
