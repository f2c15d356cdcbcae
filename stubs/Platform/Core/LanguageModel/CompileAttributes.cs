// Stand-in for the platform's compile attribute names: the names of the {attribute '...'} pragmas
// that the compiler knows.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// Each member is a const string, so its text is copied into every assembly that uses it, and a
    /// change reaches that assembly only when it is rebuilt. The two ATTRIBUTEVALUE_ members,
    /// variable and call, sit under their own prefix apart from the ATTRIBUTE_ names.
    /// </summary>
    public static class CompileAttributes
    {
        public const string ATTRIBUTE_GLOBAL_INIT_SLOT = "global_init_slot";

        public const string ATTRIBUTE_PROPERTY = "property";

        public const string ATTRIBUTE_MESSAGE_GUID = "message_guid";

        public const string ATTRIBUTE_TRANSITION = "transition";

        public const string ATTRIBUTE_CHECK_BOUNDS = "check_bounds";

        public const string ATTRIBUTE_CHECK_RANGE_SIGNED = "check_range_signed";

        public const string ATTRIBUTE_CHECK_RANGE_UNSIGNED = "check_range_unsigned";

        public const string ATTRIBUTE_CHECK_LRANGE_SIGNED = "check_lrange_signed";

        public const string ATTRIBUTE_CHECK_LRANGE_UNSIGNED = "check_lrange_unsigned";

        public const string ATTRIBUTE_CHECK_POINTER = "check_pointer";

        public const string ATTRIBUTE_CHECK_DIV_REAL64 = "check_div_real64";

        public const string ATTRIBUTE_CHECK_DIV_REAL32 = "check_div_real32";

        public const string ATTRIBUTE_CHECK_DIV_INT64 = "check_div_int64";

        public const string ATTRIBUTE_CHECK_DIV_INT32 = "check_div_int32";

        public const string ATTRIBUTE_GET = "get";

        public const string ATTRIBUTE_SET = "set";

        public const string ATTRIBUTE_MONITORING = "monitoring";

        public const string ATTRIBUTEVALUE_VARIABLE = "variable";

        public const string ATTRIBUTEVALUE_CALL = "call";

        public const string ATTRIBUTE_SIGNATURE_FLAG = "signature_flag";

        public const string ATTRIBUTE_HIDE_FROM_TASK_CONFIGURATION = "hide_from_task_configuration";

        public const string ATTRIBUTE_LINK_ALWAYS = "link_always";

        public const string ATTRIBUTE_INIT_ON_ONLCHANGE = "init_on_onlchange";

        public const string ATTRIBUTE_NO_COPY = "no_copy";

        public const string ATTRIBUTE_NO_EXIT = "no_exit";

        public const string ATTRIBUTE_OBJECT_NAME = "object_name";

        public const string ATTRIBUTE_RELATIVE_OFFSET = "relative_offset";

        public const string ATTRIBUTE_NO_INIT_CALL = "no_init_call";

        public const string ATTRIBUTE_RECREATED_ON_ONLINE_CHANGE = "recreated_on_online_change";

        public const string ATTRIBUTE_IGNORE_FOR_FAST_ONLINE_CHANGE_TEST = "ignore_for_fast_online_change_test";

        public const string ATTRIBUTE_DOCUCOMMENT = "docucomment";

        public const string ATTRIBUTE_COMMENT = "comment";

        public const string ATTRIBUTE_NO_CHECK = "no_check";

        public const string ATTRIBUTE_NO_PRECOMPILE_CHECKS = "no_precompile_checks";

        public const string ATTRIBUTE_SHOW = "show";

        public const string ATTRIBUTE_QUALIFIED_ONLY = "qualified_only";

        public const string ATTRIBUTE_HIDE = "hide";

        public const string ATTRIBUTE_EXTERNAL_NAME = "external_name";

        public const string ATTRIBUTE_SIGNATURE_CRC = "signature_crc";

        public const string ATTRIBUTE_SIGNATURE_OVERLOAD = "signature_overload";

        public const string ATTRIBUTE_SIGNATURE_OVERLOAD_LIBRARY = "signature_overload_library";

        public const string ATTRIBUTE_PARAMETERLIST = "parameterlist";

        public const string ATTRIBUTE_CPPEXTERNAL = "cppexternal";

        public const string ATTRIBUTE_CPPCOMPATIBLE = "cppcompatible";

        public const string ATTRIBUTE_C_CALLING_CONVENTION = "c_calling_convention";

        public const string ATTRIBUTE_POU_FLAG = "pou_flag";

        public const string ATTRIBUTE_QUALIFIED_ACCESS_ONLY = "qualified_access_only";

        public const string ATTRIBUTE_TASKCYCLE = "taskcycle";

        public const string ATTRIBUTE_DIRECTCALL = "directcall";
    }
}
