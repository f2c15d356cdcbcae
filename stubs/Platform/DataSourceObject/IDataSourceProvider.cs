// Stand-in for the platform (declared from what its callers use).
using System;
using System.Xml;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceProvider
    {
        IDataSourceProviderSourceNode ProviderSource { set; }

        IMetaObject MetaObject { get; set; }

        IDataSourceProviderSourceNode[] GetPossibleProviderSources(int nProjectHandle, Guid guidObject);

        IDataSourceItem[] GetItems(bool bStructuredView);

        bool AddLanguageModelSnippet(XmlWriter xmlwriter);
    }
}
