// Stand-in for the platform: a file of a compiled help file (its path inside, without the leading '/').
namespace PELTELOR.ElreVia.Core.Objects
{
    public class FileObject
    {
        public FileObject(string stFileName)
        {
            FileName = stFileName;
        }

        public string FileName { get; private set; }
    }
}
