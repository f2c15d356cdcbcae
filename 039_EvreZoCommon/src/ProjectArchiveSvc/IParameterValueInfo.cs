/*
 * Declares a parameter value result keyed by PNO. Value and units are strings, and the timestamp
 * comes both as a settable string and as a read-only TimeSpan. Later versions add ValidTag, then
 * Eng and Alt strings.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface IParameterValueInfo
    {
        long PNO { get; set; }
        string Value { get; set; }
        string Units { get; set; }
        string Timestamp { get; set; }
        TimeSpan Time_Stamp { get; }
    }

    [ReleasedInterface]
    public interface IParameterValueInfo1 : IParameterValueInfo
    {
        bool ValidTag { get; set; }
    }

    [ReleasedInterface]
    public interface IParameterValueInfo2 : IParameterValueInfo, IParameterValueInfo1
    {
        string Eng { get; set; }
        string Alt { get; set; }
    }
}
