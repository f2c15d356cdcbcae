// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ConverterMessage
    {
        public ConverterMessage(DeviceDescriptionMessageSeverity error, string errorUnknownFile, string empty)
        {
        }
        public DeviceDescriptionMessageSeverity Severity { get; set; }

        public string Tooltip { get; set; }

        public string Message { get; set; }
    }
}
