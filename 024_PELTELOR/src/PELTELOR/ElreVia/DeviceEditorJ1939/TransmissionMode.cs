/*
 * Names four transmission modes: change of state, application triggered, cyclic and on request.
 */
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
