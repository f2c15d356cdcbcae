// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    public interface IDataSourceObject
    {
        IEnumerable<IAdditionalBrowseInfo> LastAdditionalBrowseInfoResult { get; }

        IMetaObject MetaObject { get; }

        IProviderSettings ProviderSettings { get; }

        IEnumerable<string> Applications { get; }
    }
}
