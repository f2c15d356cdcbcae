// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class FileTypeNameSpace
    {
        public FileTypeNameSpace()
        {
        }
        public string stNameSpace { get; set; }

        public IList<FileTypeLanguageList> languages { get; set; }
    }
}
