// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDataSourceItemFactory
    {
        PELTELOR.ElreVia.DataSourceObject.IDataSourceItem CreateInstance(PELTELOR.ElreVia.DataSourceObject.IDataSourceItem dataSourceItem, PELTELOR.ElreVia.Core.LanguageModel.ISignature signatureGvl);

        PELTELOR.ElreVia.DataSourceObject.IDataSourceItem CreateInstance(PELTELOR.ElreVia.DataSourceObject.IDataSourceItem item, PELTELOR.ElreVia.Core.LanguageModel.ISignature sigAlarmGlobals, PELTELOR.ElreVia.Core.LanguageModel.IVariable member);
    }
}
