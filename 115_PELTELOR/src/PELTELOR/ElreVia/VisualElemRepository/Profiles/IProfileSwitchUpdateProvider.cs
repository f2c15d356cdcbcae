// The update provider of an element library
// (the plug-in whose type guid the library's properties name), which carries out by name the updates
// that the library announces for a profile switch, upward or downward. The providers are the
// libraries' plug-ins; this repository holds none (see README).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IProfileSwitchUpdateProvider
    {
        /// <summary>Runs the update on a visualization or, for library updates, on a library manager.</summary>
        void Execute(ProfileSwitchUpdaterType type, string stUpdateName, IObject obj, bool bToNewer);
    }
}
