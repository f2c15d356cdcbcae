// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public class EtherCATInfoDescriptionsDevice
    {
        public PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.ISlots Slots { get; set; }

        public DeviceTypeType Type { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.DeviceTypeProfile> Profile { get; set; }

        public PdoType[] RxPdo { get; set; }

        public PdoType[] TxPdo { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.IDc Dc { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.IEeprom Eeprom { get; set; }

        public PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.IMailbox Mailbox { get; set; }

        public InfoType Info { get; set; }

        public string Physics { get; set; }

        public NameType[] Name { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.DeviceTypeHideType> HideType { get; set; }

        public DeviceTypeSubDevice[] SubDevice { get; set; }

        public string GroupType { get; set; }
    }
}
