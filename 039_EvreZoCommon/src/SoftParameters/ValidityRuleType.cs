using PELTELOR.ElreVia.Core.Components;
using System;
using System.Linq;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Order sets the stored values; add new members only at the end.
    /// </summary>
    [TypeGuid("{7FEEDF7F-5BF6-494A-A55D-FE3F7047C777}")]
    public enum ValidityRuleType
    {
        AlwaysValid,    // Parameter is always valid for all applications
        Application,    // Legacy Application Type Validity
        PreDefined,     // Predefined functions use Macro and MMMParameter
        ElreviaFunction // ELREVIA Function BOOL returned from specified function (no parameters, only BOOL return)
    }
}
