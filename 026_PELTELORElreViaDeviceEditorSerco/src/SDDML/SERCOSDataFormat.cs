/*
 * Enumerates the formats a SERCOS data value can take, from unsigned decimal to text.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public enum SERCOSDataFormat
    {
        UnsignedDecimal,
        SignedDecimal,
        Float,
        Binary,
        Hex,
        IDN,
        Text
    }
}
