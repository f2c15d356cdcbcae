/*
 * Three connection check modes: Async, Async_WD and Sync.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public enum ConnectionCheck
    {
        Async,
        Async_WD,
        Sync
    }
}
