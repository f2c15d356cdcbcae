// Stand-in for the CommonUtility plug-in's generic values: an enumeration template.
using System;
using System.Collections.Specialized;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public interface IEnumValueTemplate
    {
        Guid TemplateGuid { get; set; }

        StringDictionary LocalizationTable { get; set; }
    }
}
