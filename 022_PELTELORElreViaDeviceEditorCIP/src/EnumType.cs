/*
 * Pairs a 16-bit enum value with its text, defaulting to zero and empty.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class EnumType
    {
        #region Attributes

        public ushort usEnumValue = 0;
        public string stEnumString = string.Empty;
        #endregion
    }
}
