// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class SendToFrontAction
    {
        public SendToFrontAction(object host, long[] selectedItems, long selectedPageId)
        {
        }
    }
}
