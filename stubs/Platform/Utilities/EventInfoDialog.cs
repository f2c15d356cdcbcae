// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class EventInfoDialog
    {
        public EventInfoDialog(PELTELOR.ElreVia.TaskConfig.ISysEvent systemEvent)
        {
        }
        public void ShowDialog(System.Windows.Forms.UserControl arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
