// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public class WriteProfileInfoFileAction
    {
        public WriteProfileInfoFileAction(string arg0, ProfileInformation profileInfo)
        {
        }
    }
}
