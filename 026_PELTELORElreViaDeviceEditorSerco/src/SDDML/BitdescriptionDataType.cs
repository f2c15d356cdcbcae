/*
 * Three kinds of bit description data: xsint, hexBinary and xshexBinary.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public enum BitdescriptionDataType
    {
        xsint,
        hexBinary,
        xshexBinary
    }
}
