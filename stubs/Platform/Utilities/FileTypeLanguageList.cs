// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class FileTypeLanguageList
    {
        public FileTypeLanguageList()
        {
        }
        public IList<object> filelist { get; set; }

        public string stLanguage { get; set; }
    }
}
