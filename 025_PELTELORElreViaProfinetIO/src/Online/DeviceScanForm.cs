using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    internal class DeviceScanForm : Form
    {
    }
}
