// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class FileTypeLanguageList
    {
        public FileTypeLanguageList()
        {
        }
        public System.Collections.Generic.IList<object> filelist { get; set; }

        public string stLanguage { get; set; }
    }
}
