/*
 * Write qualifiers with explicit values 0 to 3, the type of ISoftParameter.WriteQualifier.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [TypeGuid("{688FECE2-D0B9-4E51-9EAC-47162561662D}")]
    public enum WriteQualifier
    {
        NEVER = 0,
        CONFIG_ONLY = 1,
        ADVANCED = 2,
        ALWAYS = 3
    }
}
