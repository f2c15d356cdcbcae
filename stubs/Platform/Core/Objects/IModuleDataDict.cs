// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataDict : PELTELOR.ElreVia.Composer.IModuleDataElem
    {
        System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, PELTELOR.ElreVia.Composer.IModuleDataElem>> Elems { get; }

        object NumElems { get; }

        PELTELOR.ElreVia.Composer.IModuleDataElem Get(string arg0);
    }
}
