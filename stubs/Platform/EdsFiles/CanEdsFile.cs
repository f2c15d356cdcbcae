// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.EdsFiles
{
    public class CanEdsFile
    {
        public static int GetBase(ref string str)
        {
            throw new System.NotImplementedException();
        }

        public CanEdsFile(string devEdsFileName)
        {
        }

        public CanEdsFile(System.IO.Stream stream, string stFilePath)
        {
        }
    }
}
