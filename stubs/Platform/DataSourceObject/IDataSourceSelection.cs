// Stand-in for the platform (declared from what its callers use).
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceSelection
    {
        IMetaObject MetaObject { get; set; }

        bool GetGlobalVarEntries(out string gvlName, out Guid guidGvl, out string[] vars, out string[] types);

        IDataSourceItem FindItemByPath(string stPath);

        bool AddLanguageModelSnippet(XmlWriter xmlwriter);

        void UpdateItems(IDataSourceItem[] items);
    }
}
