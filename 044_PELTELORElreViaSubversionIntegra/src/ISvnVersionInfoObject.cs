using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnVersionInfoObject : IObject
    {
        /// <remarks>You must null this manually, when clearing the source tree tester.</remarks>
        ISvnWorkingCopyVersionSummary VersionInfo { get; set; }

        /// <summary>
        /// BaseUrl and VersionInfo are set independently, and nothing here keeps them in step.
        /// </summary>
        Uri BaseUrl { get; set; }

        ITextDocument TextDocument { get; }
    }
}
