// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDataSourceItemFactory
    {
        IDataSourceItem CreateInstance(IDataSourceItem dataSourceItem, ISignature signatureGvl);

        IDataSourceItem CreateInstance(IDataSourceItem item, ISignature sigAlarmGlobals, IVariable member);
    }
}
