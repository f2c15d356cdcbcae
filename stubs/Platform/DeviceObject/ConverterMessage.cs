// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class ConverterMessage
    {
        public ConverterMessage(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity error, string errorUnknownFile, string empty)
        {
        }
        public PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity Severity { get; set; }

        public string Tooltip { get; set; }

        public string Message { get; set; }
    }
}
