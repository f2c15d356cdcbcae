/*
 * A byte-backed direction with NONE, TX and RX; Invalid shares NONE's value 0.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public enum InformationDirection : byte
    {
        NONE,
        TX,
        RX,
        Invalid = NONE
    }
}
