// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceExtensionProvider
    {
        ICollection<IDataSourceItem> GetExtensionToRemove(IDataSourceItem dataSourceItem);

        ICollection<IDataSourceItem> GetExtensionToAdd(ICompileContext ccAppl, IDataSourceItem dataSourceItem, IDataSourceItemFactory dataSourceItemFactory, IDataSourceSelection dataSourceSelection, IDataSourceItem originallyInsertedItem);
    }
}
