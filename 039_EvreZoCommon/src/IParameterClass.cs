/*
 * Describes one motor parameter as held in IMotorClass.Parameters lists: its text fields, enum
 * choices, help content, validation state, and limits and actual-value limits held as strings.
 * Value, Type, ID and the actual-value limits are settable, while Min, Max, Range and Units are
 * read-only.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Defines an IParameterClass which will be stored within an IMotorClass.Parameters list.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterClass 
    {
        string Description { get; }
        List<String> EnumList { get; }
        bool HasError { get; set; }
        string Help { get; }
        Uri HelpImage { get; set; }
        string HelpKeyWord { get; }
        string ID { get; set; }
        bool IsEnabled { get; }
        bool IsLocalisedCorrectly { get; }
        string Max { get; }
        string Min { get; }
        string Name { get; }
        string Range { get; }
        /// <summary>
        /// Redeclaring ToString here only re-exposes object.ToString on the interface type.
        /// </summary>
        string ToString();
        string Type { get; set; }
        string Units { get; }
        string ValidationMessage { get; set; }
        string Value { get; set; }
        string MaxActualValue { get; set; }
        string MinActualValue { get; set; }
        IParameterClass DeepCopy();
        bool ViewAsTrace { get; set; }

        /// <summary>
        /// Both control routing lists are marked obsolete, so compiling code that uses them raises
        /// warnings.
        /// </summary>
        [Obsolete]
        List<IControlRoutingClass> OutputControlRouting { get; }

        [Obsolete]
        List<IControlRoutingClass> InputControlRouting { get; }
    }
}
