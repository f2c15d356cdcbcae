// Stand-in for the platform's structured tag ids of the trace services (the tags that hold other
// tags, and the buffer data, whose content is the raw samples).
namespace PELTELOR.ElreVia.Core
{
    public enum ServiceTag : ushort
    {
        trace_trigger_config = 0x81,
        trace_trigger_variable = 0x82,
        trace_condition_variable = 0x83,
        trace_variable_info = 0x84,
        trace_mini_status = 0x85,
        trace_buffer_data = 0x35,
        trace_packet_name_list = 0x87
    }
}
