/*
 * Holds sampling and trigger settings for a scope. Where IDriveScope1 exposes the sample rate as a
 * string and ChannelCount, this exposes SampleRateInMs as a decimal and NoOfChannels, plus
 * StackFrequencykHz.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface IScopeSamplingAndTriggerManager
    {
        uint SampleNumber { get; set; }
        uint SamplingNumber { get; set; }
        decimal SampleRateInMs { get; }
        decimal StackFrequencykHz { get; }
        TimeTickEnum TimeTick { get; set; }
        TriggerModeEnum TriggerMode { get; set; }
        TriggerDirectionEnum TriggerDirection { get; set; }
        float TriggerLevel { get; set; }
        uint TriggerOffset { get; set; }
        uint TriggerSource { get; set; }
        List<uint> TriggerSourceNumbers { get; }
        uint NoOfChannels { get; set; }
        bool UseFastSampleRate { get; set; }
    }
}
