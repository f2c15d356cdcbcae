// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDataSourceSelection
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        bool GetGlobalVarEntries(out string gvlName, out System.Guid guidGvl, out string[] vars, out string[] types);

        PELTELOR.ElreVia.DataSourceObject.IDataSourceItem FindItemByPath(string stPath);

        bool AddLanguageModelSnippet(System.Xml.XmlWriter xmlwriter);
    }
}
