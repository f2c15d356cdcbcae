// Stand-in for the platform's GSDML library (the device description model of PROFINET IO
// devices, read from a GSDML file with the XmlSerializer): the main families of devices (in the order of their numbers).
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public enum FamilyEnumT
    {
        General,
        Drives,
        [XmlEnum("Switching Devices")]
        SwitchingDevices,
        [XmlEnum("I/O")]
        IO,
        Valves,
        Controllers,
        HMI,
        Encoders,
        [XmlEnum("NC/RC")]
        NCRC,
        Gateway,
        PLCs,
        [XmlEnum("Ident Systems")]
        IdentSystems,
        [XmlEnum("PA Profiles")]
        PAProfiles,
        [XmlEnum("Network Components")]
        NetworkComponents,
        Sensors
    }
}
