// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataList : PELTELOR.ElreVia.Composer.IModuleDataElem
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Composer.IModuleDataElem> Elems { get; }

        object NumElems { get; }
    }
}
