// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceScanAdditionalParameters
    {
        public DeviceScanAdditionalParameters()
        {
        }
        public string stValue { get; set; }

        public long lParameterID { get; set; }

        public bool bEditable { get; set; }

        public int wType { get; set; }

        public int nIndex { get; set; }

        public bool bHidden { get; set; }

        public int nColumnIndex { get; set; }

        public HorizontalAlignment alignment { get; set; }

        public string stColumnName { get; set; }

        public ITreeTableViewEditor editor { get; set; }

        public IDeviceScannerFactory factory { get; set; }

        public ushort wLen { get; set; }
    }
}
