/*
 * A byte-backed SRDO kind; AddSRDOForm treats NO_TYPE as an unused SRDO.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public enum SRDOType : byte
    {
        NO_TYPE,
        RX,
        TX
    }
}
