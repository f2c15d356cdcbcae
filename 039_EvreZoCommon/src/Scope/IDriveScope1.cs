/*
 * Declares a drive oscilloscope built up in versions. IDriveScope1 adds capture control, channel
 * setup, sampling and trigger settings, and capture events. IDriveScope2 adds saving and reading
 * channel setups and data through ISaveScopeDataManager, and IDriveScope3 adds a save overload
 * from separate x and y value lists. IDriveScope4 exposes the current channel list, and three
 * enums hold the time-tick, trigger-direction and trigger-mode choices.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Xml;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface IDriveScope1 : IDriveScope
    {
        event EventHandler DataCaptured;
        event EventHandler ScopeCaptureStarted;
        event EventHandler ScopeCaptureStopped;
        event EventHandler ScopeChannelsChanged;

        IPAddress ParentDriveIpAddress { get; }
        string ParentDriveName { get; }
        XmlDocument DriveMenus { get; }
        uint ChannelCount { get;  set; }
        /// <summary>
        /// SampleNumber and SamplingNumber are two distinct settable properties, while the sample
        /// rate is only readable, as a string.
        /// </summary>
        uint SampleNumber { get; set; }
        string SampleRateInMilliSeconds { get; }
        uint SamplingNumber { get; set; }
        uint ScopeId { get; set; }
        bool ShowScrollingMode { get; }
        TriggerModeEnum TriggerMode { get; set; }
        uint TriggerSource { get; set; }
        TimeTickEnum TimeTick { get; set; }
        TriggerDirectionEnum TriggerDirection { get; set; }
        float TriggerLevel { get; set; }
        uint TriggerOffset { get; set; }
        /// <summary>
        /// The inner lists hold IChartDataObject samples whose values may be null; the type itself
        /// fixes no shape for the outer list.
        /// </summary>
        List<List<IChartDataObject>> ChartDataCollection { get; }
        ObservableCollection<IScopeChannel> ChannelCollection { get; }
        bool ScopeCapturing { get; }
        bool WebServerEnabled { get; }
        bool IsPTPLocked { get; }

        void StartCapture();
        void StopCapture();
        List<uint> TriggerSourceNumbers { get; }
        /// <summary>
        /// parameterTag is a long here, while IScopeChannel.ParameterTag is a uint, so storing it
        /// on a channel needs a narrowing conversion.
        /// </summary>
        void SetChannel(uint channelNo, long parameterTag, string parameterName);

        bool UseFastSampleRate { get; set; }
    }

    [ReleasedInterface]
    public interface IDriveScope2 : IDriveScope, IDriveScope1
    {
        /// <summary>
        /// Marked obsolete with error set to true, so any code that reads this property fails to
        /// compile.
        /// </summary>
        [Obsolete("This property was previously used to save scope data but is no longer populated due to resource constraints", true)]
        IEnumerable<IEnumerable<IChartDataObject>> AllChartDataCapturesCollection { get; }

        ISaveScopeDataManager SaveScopeDataManager { get; }
        void ReadChannelSetupFromFile();
        void SaveChannelSetupToFile(string channelSetupName);
        void SaveScopeDataToFile();
        IEnumerable<IEnumerable<IChartDataObject>> ReadScopeDataFromFile(out string scopeDataFileName);
    }

    [ReleasedInterface]
    public interface IDriveScope3 : IDriveScope, IDriveScope1, IDriveScope2
    {
        void SaveScopeDataToFile(IEnumerable<System.Collections.IList> xValues, IEnumerable<System.Collections.IList> yValues);
    }

    [ReleasedInterface]
    public interface IDriveScope4 : IDriveScope, IDriveScope1, IDriveScope2, IDriveScope3
    {
        List<IScopeChannel> CurrentScopeChannels { get; }
    }

    /// <summary>
    /// Each member has an explicit value, so the stored numbers stay fixed if members are
    /// reordered.
    /// </summary>
    [TypeGuid("{83AC2989-D11B-40D7-AD13-7893BD19CFF7}")]
    public enum TimeTickEnum { WAV = 0, T1 = 1, ms_5 = 2 }
    [TypeGuid("{335B8005-37C6-4F94-8C8A-CACA6BE54C37}")]
    public enum TriggerDirectionEnum { RISING = 0, FALLING = 1, Negativ = 2 }
    /// <summary>
    /// Some names differ only by case, such as AUTO (3) and Auto (6). These are distinct members
    /// with different values, so comparisons must use the exact member.
    /// </summary>
    [TypeGuid("{99258BDB-EFED-4F99-912A-8D89D3C4537B}")]
    public enum TriggerModeEnum { ON_START = 0, ON_STOP = 1, TRIGGER = 2, AUTO = 3, SCROLLING = 4, Roll = 5, Auto = 6, Manual = 7, Triggered = 8, Single = 9, Normal = 10 }

}
