// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleDataElemFactory
    {
        PELTELOR.ElreVia.Core.Objects.IModuleDataListW CreateList();

        PELTELOR.ElreVia.Composer.IModuleDataItem CreateItem(object value);

        PELTELOR.ElreVia.Core.Objects.IModuleDataDictW CreateDict();
    }
}
