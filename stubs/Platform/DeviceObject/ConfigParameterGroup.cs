// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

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
        public IList<object> SignalList { get; set; }

        public string sName { get; set; }

        public ITxSettings TxSettings { get; set; }

        public byte byPriority { get; set; }

        public ushort usLength { get; set; }

        public uint uiPGN { get; set; }

        public byte SourceAddress { get; set; }

        public string sDescription { get; set; }

        public bool bEnabled { get; set; }

        public object Type { get; set; }

        public bool HideTxProperties { get; set; }

        public ChannelType IoChannelType(bool bLocalDevice, bool bTxPGs)
        {
            throw new NotImplementedException();
        }
    }
}
