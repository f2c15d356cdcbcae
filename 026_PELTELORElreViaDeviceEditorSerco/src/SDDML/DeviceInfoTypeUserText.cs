/*
 * Pairs a text with its language, both as plain string properties.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public class DeviceInfoTypeUserText
    {
        public string lang { get; set; }

        public string Value { get; set; }
    }
}
