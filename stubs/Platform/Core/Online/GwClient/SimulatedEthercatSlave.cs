// Stand-in for an EtherCAT slave on the bus of an EtherCAT master below a simulated controller (a
// device, so it lives in memory on this machine): the master's instance and the slave's physical
// address as the services name it, its CoE object dictionary (the value of each entry by index and
// subindex), the files it holds for FoE, the content of its EEPROM, its alias address and the
// operation mode last requested. The simulated controller answers the EtherCAT services from these.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class SimulatedEthercatSlave
    {
        public SimulatedEthercatSlave(ushort usAddress)
        {
            Address = usAddress;
            Objects = new Dictionary<uint, byte[]>();
            Files = new Dictionary<string, byte[]>();
            Eeprom = new byte[0];
        }

        /// <summary>The instance of the master among the masters of its type below the controller.</summary>
        public uint MasterInstance { get; set; }

        public ushort Address { get; set; }

        /// <summary>The entries of the object dictionary by <see cref="ObjectKey"/>; an entry not here does not exist.</summary>
        public Dictionary<uint, byte[]> Objects { get; private set; }

        /// <summary>The files by name, as FoE writes and reads them.</summary>
        public Dictionary<string, byte[]> Files { get; private set; }

        public byte[] Eeprom { get; set; }

        public ushort AliasAddress { get; set; }

        public EtcOpModes OpMode { get; set; }

        public static uint ObjectKey(ushort usIndex, byte bySubIndex)
        {
            return (uint)(usIndex << 8 | bySubIndex);
        }
    }
}
