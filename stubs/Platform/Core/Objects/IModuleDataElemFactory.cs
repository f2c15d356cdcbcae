// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataElemFactory
    {
        IModuleDataListW CreateList();

        IModuleDataItem CreateItem(object value);

        IModuleDataDictW CreateDict();
    }
}
