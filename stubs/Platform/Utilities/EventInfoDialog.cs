// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Utilities
{
    public class EventInfoDialog
    {
        public EventInfoDialog(ISysEvent systemEvent)
        {
        }
        public void ShowDialog(UserControl arg0)
        {
            throw new NotImplementedException();
        }
    }
}
