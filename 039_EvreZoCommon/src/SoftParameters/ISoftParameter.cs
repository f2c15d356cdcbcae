/*
 * Describes one soft parameter: its identity by Id, Index, Name and Tag; where its value comes
 * from through ValuePointer, an override and an optional overlay tag; its type, default and
 * limits; its display format and units; and links to an enum and a validity rule.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameter
    {
        int Id { get; set; }
        int Index { get; set; }
        string Name { get; set; }
        string Description { get; set; }

        long Tag { get; set; }
        /// <summary>
        /// Nullable, so a parameter can have no overlay at all.
        /// </summary>
        long? OverlayParameterTag { get; set; }
        string ValuePointer { get; set; }
        string ValuePointerOverride { get; set; }
        WriteQualifier WriteQualifier { get; set; }
        bool Retain { get; set; }
        ParameterType ParameterType { get; set; }
        string ElreViaType { get; }
        string Default { get; set; }
        int ValidityRule { get; set; }
        string VarGlobalName { get; set; }
        string SoftFunctionBlockName { get; set; }
        AccessRight AccessRight { get; }

        string Units { get; set; }
        ValueFormat Format { get; set; }
        TimeFormat TimeFormat { get; set; }
        string FormatIndex { get; }
        /// <summary>
        /// Min, Max and Default are strings, so the limits of every ParameterType share one form.
        /// </summary>
        string Min { get; set; }
        string Max { get; set; }
        bool CanUserDelete { get; set; }
        int MaxStringLength { get; set; }
        int ArraySize { get; set; }
        int? EnumId { get; set; }
        /// <summary>
        /// EnumName has no setter, so callers change the enum link through EnumId, which is null
        /// when none is set.
        /// </summary>
        string EnumName { get; }
    }
}
