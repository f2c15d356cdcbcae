// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class ConfigParameterGroup
    {
        public ConfigParameterGroup(bool bTxPGs)
        {
        }

        public ConfigParameterGroup(bool bTxSignals, object pG)
        {
        }
        public System.Collections.Generic.IList<object> SignalList { get; set; }

        public string sName { get; set; }

        public PELTELOR.ElreVia.DeviceObject.ITxSettings TxSettings { get; set; }

        public byte byPriority { get; set; }

        public ushort usLength { get; set; }

        public uint uiPGN { get; set; }

        public byte SourceAddress { get; set; }

        public string sDescription { get; set; }

        public bool bEnabled { get; set; }

        public object Type { get; set; }

        public bool HideTxProperties { get; set; }

        public PELTELOR.ElreVia.DeviceObject.ChannelType IoChannelType(bool bLocalDevice, bool bTxPGs)
        {
            throw new System.NotImplementedException();
        }
    }
}
