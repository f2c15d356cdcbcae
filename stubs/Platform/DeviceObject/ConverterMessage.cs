// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ConverterMessage
    {
        public ConverterMessage(DeviceDescriptionMessageSeverity severity, string stMessage, string stTooltip)
        {
            Severity = severity;
            Message = stMessage;
            Tooltip = stTooltip;
        }
        public DeviceDescriptionMessageSeverity Severity { get; set; }

        public string Tooltip { get; set; }

        public string Message { get; set; }
    }
}
