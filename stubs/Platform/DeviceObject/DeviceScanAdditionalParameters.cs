// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceScanAdditionalParameters
    {
        public DeviceScanAdditionalParameters()
        {
        }
        public string stValue { get; set; }

        public int lParameterID { get; set; }

        public bool bEditable { get; set; }

        public int wType { get; set; }

        public int nIndex { get; set; }

        public bool bHidden { get; set; }

        public int nColumnIndex { get; set; }

        public System.Windows.Forms.HorizontalAlignment alignment { get; set; }

        public string stColumnName { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor editor { get; set; }

        public PELTELOR.ElreVia.DeviceScan.IDeviceScannerFactory factory { get; set; }

        public ushort wLen { get; set; }
    }
}
