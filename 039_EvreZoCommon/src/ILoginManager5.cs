using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The Login Manager defines a Service which is responsible for synchronising the drive hardware with the displayed information
    /// within the application.
    /// </summary>
    [ReleasedInterface]
    public interface ILoginManager5 : ILoginManager4
    {


        /// <summary>
        /// Adds a flag for a partial parameter download.
        /// </summary>
        bool StartLoginSequence(bool showUI, bool stayLoggedIn, bool fromQuickTool, bool forceProgramDownload, bool partialParameterDownload);

    }
}
