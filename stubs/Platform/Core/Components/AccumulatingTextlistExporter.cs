// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class AccumulatingTextlistExporter
    {
        public AccumulatingTextlistExporter(string stLang, string stDefaultLanguage)
        {
        }
        public object Language { get; set; }

        public object Export(string stPath)
        {
            throw new NotImplementedException();
        }

        public void AddLanguageExporter(object defaultLang)
        {
            throw new NotImplementedException();
        }
    }
}
