/*
 * Lets a hook change how one status entry is shown. The arguments give read-only status, object
 * info and action. The hook can then set the entry's name, image, hidden flag and description.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnStatusControlFilterArgs
    {
        ISvnStatusInfo Status { get; }
        ISvnObjectInfo ObjectInfo { get; }
        SvnSelectionVerificationAction Action { get; }
        string Name { get; set; }
        Image Image { get; set; }
        bool Hidden { get; set; }
        string Description { get; set; }
    }

    [ReleasedInterface]
    public interface ISvnStatusControlFilterHook
    {
        void CustomizeStatusDisplay(ISvnStatusControlFilterArgs args);
    }
}
