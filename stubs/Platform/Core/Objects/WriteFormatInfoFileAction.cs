// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class WriteFormatInfoFileAction
    {
        public WriteFormatInfoFileAction(string arg0, int mAJOR_VERSION, int mINOR_VERSION)
        {
        }
    }
}
