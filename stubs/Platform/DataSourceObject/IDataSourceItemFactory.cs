// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceItemFactory
    {
        IDataSourceItem CreateInstance(IDataSourceItem dataSourceItem, ISignature signatureGvl);

        IDataSourceItem CreateInstance(IDataSourceItem item, ISignature sigAlarmGlobals, IVariable member);
    }
}
