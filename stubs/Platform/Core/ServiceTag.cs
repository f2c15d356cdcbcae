// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum ServiceTag
    {
        trace_trigger_config,
        trace_trigger_variable,
        trace_condition_variable,
        trace_variable_info,
        trace_mini_status,
        trace_buffer_data,
        trace_packet_name_list
    }
}
