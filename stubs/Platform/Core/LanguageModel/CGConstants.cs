// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CGConstants
    {
        public static string TRG_MOTOROLABYTEORDER { get; set; }
        public static string get_time { get; set; }

        public static string int64_to_any32 { get; set; }

        public static string any32_to_real64 { get; set; }

        public static string any64_to_real64 { get; set; }

        public static string any32_to_real32 { get; set; }

        public static string any64_to_real32 { get; set; }

        public static string real64_to_any32 { get; set; }

        public static string real64_to_real32 { get; set; }

        public static string real64_to_any64 { get; set; }

        public static string real32_to_any32 { get; set; }

        public static string real32_to_real64 { get; set; }

        public static string real32_to_any64 { get; set; }

        public static string any32_to_wstring { get; set; }

        public static string any64_to_wstring { get; set; }

        public static string real64_to_wstring { get; set; }

        public static string real32_to_wstring { get; set; }

        public static string new_real32_to_wstring { get; set; }

        public static string any32_to_string { get; set; }

        public static string any64_to_string { get; set; }

        public static string real64_to_string { get; set; }

        public static string real32_to_string { get; set; }

        public static string new_real32_to_string { get; set; }

        public static string wstring_to_any32 { get; set; }

        public static string wstring_to_any64 { get; set; }

        public static string wstring_to_string { get; set; }

        public static string wstring_to_real64 { get; set; }

        public static string wstring_to_real32 { get; set; }

        public static string string_to_any32 { get; set; }

        public static string string_to_any64 { get; set; }

        public static string string_to_wstring { get; set; }

        public static string string_to_real64 { get; set; }

        public static string string_to_real32 { get; set; }

        public static string TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL { get; set; }

        public static string TRG_RESERVED_REGISTERS { get; set; }

        public static string TRG_CESTACKFRAME { get; set; }

        public static string TRG_ATOMIC_READ_WRITE_64BIT { get; set; }

        public static string TRG_C_CALLING_CONVENTION { get; set; }

        public static string TRG_FPU { get; set; }

        public static string int64_mod { get; set; }

        public static string uint64_mod { get; set; }

        public static string int64_div { get; set; }

        public static string uint64_div { get; set; }

        public static string int64_mul { get; set; }

        public static string uint64_mul { get; set; }

        public static string int64_limit { get; set; }

        public static string uint64_limit { get; set; }

        public static string uint64_ror { get; set; }

        public static string uint64_rol { get; set; }

        public static string uint64_shl { get; set; }

        public static string uint64_shr { get; set; }

        public static string int64_shr { get; set; }

        public static string int64_abs { get; set; }

        public static string real32_ge { get; set; }

        public static string real64_ge { get; set; }

        public static string real32_gt { get; set; }

        public static string real64_gt { get; set; }

        public static string real32_le { get; set; }

        public static string real64_le { get; set; }

        public static string real32_limit { get; set; }

        public static string real64_limit { get; set; }

        public static string real32_max { get; set; }

        public static string real64_max { get; set; }

        public static string real32_min { get; set; }

        public static string real64_min { get; set; }

        public static string real32_lt { get; set; }

        public static string real64_lt { get; set; }

        public static string real32_ne { get; set; }

        public static string real64_ne { get; set; }

        public static string real32_eq { get; set; }

        public static string real64_eq { get; set; }

        public static string real32_div { get; set; }

        public static string real64_div { get; set; }

        public static string real32_mul { get; set; }

        public static string real64_mul { get; set; }

        public static string real32_add { get; set; }

        public static string real64_add { get; set; }

        public static string real32_sub { get; set; }

        public static string real64_sub { get; set; }

        public static string real32_sqrt { get; set; }

        public static string real64_sqrt { get; set; }

        public static string real32_cos { get; set; }

        public static string real64_cos { get; set; }

        public static string real32_sin { get; set; }

        public static string real64_sin { get; set; }

        public static string real32_abs { get; set; }

        public static string real64_abs { get; set; }

        public static string real32_expt { get; set; }

        public static string real64_expt { get; set; }

        public static string real32_exp { get; set; }

        public static string real64_exp { get; set; }

        public static string real32_log { get; set; }

        public static string real64_log { get; set; }

        public static string real32_ln { get; set; }

        public static string real64_ln { get; set; }

        public static string real32_acos { get; set; }

        public static string real64_acos { get; set; }

        public static string real32_asin { get; set; }

        public static string real64_asin { get; set; }

        public static string real32_atan { get; set; }

        public static string real64_atan { get; set; }

        public static string real32_tan { get; set; }

        public static string real64_tan { get; set; }

        public static string real32_trunc { get; set; }

        public static string real64_trunc { get; set; }

        public static string get_ltime { get; set; }

        public static string TRG_LTICK { get; set; }

        public static string TRG_SSE2_UNIT { get; set; }

        public static string TRG_WINDOWS_STACK_ALLOCATION { get; set; }

        public static string TRG_BREAKPOINT_SIZE { get; set; }

        public static string TRG_GENERATE_DIV { get; set; }

        public static string TRG_HEXFILE { get; set; }

        public static string TRG_RTS_OPERATING_SYSTEM { get; set; }

        public static string TRG_VECTORUNIT { get; set; }

        public static string TRG_MISALIGNED_ACCESS { get; set; }

        public static string TRG_RTS_GLOBALDATAPOINTER_AREA { get; set; }

        public static string TRG_OPERATING_SYSTEM { get; set; }

        public static string TRG_BYTESUPPORT { get; set; }

        public static string int64_max { get; set; }

        public static string uint64_max { get; set; }

        public static string int64_min { get; set; }

        public static string uint64_min { get; set; }

        public static string int32_div { get; set; }

        public static string uint32_div { get; set; }

        public static string int32_mod { get; set; }

        public static string uint32_mod { get; set; }

        public static string any32_to_int64 { get; set; }
    }
}
