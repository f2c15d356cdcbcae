using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The Login Manager defines a Service which is responsible for synchronising the drive hardware with the displayed information
    /// within the application.
    /// </summary>
    [ReleasedInterface]
    public interface ILoginManager2 : ILoginManager1
    {
        /// <summary>
        /// The added flag logs in the selected application.
        /// </summary>
        void StartLoginSequence(bool showUI, bool loginSelectedApplication);
    }
}
