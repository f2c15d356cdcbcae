// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Online
{
    public class StackSdoObject
    {
        public StackSdoObject(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node, bool arg1)
        {
        }
        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Node { get; set; }

        public bool Write { get; set; }
    }
}
