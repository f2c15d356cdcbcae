// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDataSourceExtensionProvider
    {
        System.Collections.Generic.ICollection<PELTELOR.ElreVia.DataSourceObject.IDataSourceItem> GetExtensionToRemove(PELTELOR.ElreVia.DataSourceObject.IDataSourceItem dataSourceItem);

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.DataSourceObject.IDataSourceItem> GetExtensionToAdd(PELTELOR.ElreVia.Core.LanguageModel.ICompileContext ccAppl, PELTELOR.ElreVia.DataSourceObject.IDataSourceItem dataSourceItem, PELTELOR.ElreVia.Core.IDataSourceItemFactory dataSourceItemFactory, PELTELOR.ElreVia.Core.LanguageModel.IDataSourceSelection dataSourceSelection, PELTELOR.ElreVia.DataSourceObject.IDataSourceItem originallyInsertedItem);
    }
}
