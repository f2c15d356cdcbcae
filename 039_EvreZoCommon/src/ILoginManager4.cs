using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The Login Manager defines a Service which is responsible for synchronising the drive hardware with the displayed information
    /// within the application.
    /// </summary>
    [ReleasedInterface]
    public interface ILoginManager4 : ILoginManager3
    {
         /// <summary>
         /// When true, the archive is written without asking. ShowWriteArchiveAutomatically tells
         /// whether the option is offered.
         /// </summary>
         bool WriteArchiveAutomatically { get; set; }
         bool ShowWriteArchiveAutomatically { get; }
    }
}
