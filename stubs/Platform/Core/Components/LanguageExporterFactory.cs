// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public class LanguageExporterFactory
    {
        public static object CreateInstance(string stLibraryGuid, string stLang, string stDefaultLanguage, ICollection<FullyQualifiedTextlistRow> allModelTexts)
        {
            throw new NotImplementedException();
        }
    }
}
