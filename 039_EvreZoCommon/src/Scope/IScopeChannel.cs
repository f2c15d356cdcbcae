/*
 * Describes a scope channel built up in versions. It starts with tag, name and WPF Color, then
 * adds units with a ChannelChanged event, then scaling, type and line width. The last version adds
 * a single UpdateChannel call and the parent drive name.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows;
using System.Windows.Media;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface IScopeChannel
    {
        uint Index { get; set; }
        /// <summary>
        /// ChannelNo has no setter while Index does, so only Index can be reassigned through this
        /// interface.
        /// </summary>
        uint ChannelNo { get; }
        uint ParameterTag { get; set; }
        string Name { get; set; }
        Color Color { get; set; }
    }

    [ReleasedInterface]
    public interface IScopeChannel1 : IScopeChannel
    {
        event EventHandler ChannelChanged;
        string Units { get; set; }
    }

    [ReleasedInterface]
    public interface IScopeChannel2 : IScopeChannel, IScopeChannel1
    {
        bool AutoScale { get; set; }
        double Max { get; set; }
        double Min { get; set; }
        string ParameterType { get; set; }
        uint LineWidth { get; set; }
    }

    [ReleasedInterface]
    public interface IScopeChannel3 : IScopeChannel, IScopeChannel1, IScopeChannel2
    {
        /// <summary>
        /// Sets every settable channel member except Index in one call.
        /// </summary>
        void UpdateChannel(uint parameterTag, string name, string units, Color color, bool autoScale, double max, double min, string parameterType, uint lineWidth);
        string ParentDriveName { get; set; }
    }
}
