/*
 * Four data type kinds: unsigned, signed, float and double.
 */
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
