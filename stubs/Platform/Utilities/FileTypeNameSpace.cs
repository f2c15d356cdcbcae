// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class FileTypeNameSpace
    {
        public FileTypeNameSpace()
        {
        }
        public string stNameSpace { get; set; }

        public System.Collections.Generic.IList<PELTELOR.ElreVia.Utilities.FileTypeLanguageList> languages { get; set; }
    }
}
