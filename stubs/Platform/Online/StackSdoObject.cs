// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Online
{
    public class StackSdoObject
    {
        public StackSdoObject(ITreeTableNode node, bool arg1)
        {
        }
        public ITreeTableNode Node { get; set; }

        public bool Write { get; set; }
    }
}
