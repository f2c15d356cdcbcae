// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public enum J1939Datatype
    {
        UNSIGNED,
        SIGNED,
        FLOAT,
        DOUBLE
    }
}
