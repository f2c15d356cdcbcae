// Stand-in for the CommonUtility plug-in's generic values: an enumeration template.
using System;
using System.Collections.Specialized;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public interface IEnumValueTemplate
    {
        Guid TemplateGuid { get; set; }

        StringDictionary LocalizationTable { get; set; }
        int Count { get; }

        bool CaseSensitive { get; set; }

        string BaseType { get; set; }

        string GetDisplayIdentifierAt(int i);

        void Add(string arg0, long arg1, object arg2);
    }
}
