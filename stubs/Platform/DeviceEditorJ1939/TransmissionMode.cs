// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public enum TransmissionMode
    {
        CHANGE_OF_STATE,
        APPLICATION_TRIGGERED,
        CYCLIC,
        ON_REQUEST
    }
}
