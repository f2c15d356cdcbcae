/*
 * Describes one selectable unit: its name, unit text and format, plus read and write conversion,
 * each given as a function name and Guid, a variable name and an expression, and a sample value.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameterUnit
    {
        int Id { get; set; }
        string Name { get; set; }
        string Units { get; set; }
        ValueFormat Format { get; set; }

        string ReadFunctionName { get; set; }
        Guid ReadFunctionGuid { get; set; }
        string WriteFunctionName { get; set; }
        Guid WriteFunctionGuid { get; set; }
        string ReadVarName { get; set; }
        string WriteVarName { get; set; }
        string ReadExpression { get; set; }
        string WriteExpression { get; set; }
        double SampleData { get; set; }
    }
}
