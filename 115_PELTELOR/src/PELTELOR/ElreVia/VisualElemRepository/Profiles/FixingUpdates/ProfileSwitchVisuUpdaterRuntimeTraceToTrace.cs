// A one-time updater of the profile switch that
// replaces the runtime trace elements of a visualization by trace elements (114's converter, which
// the part's dependency bag holds for it) when the new profile has traces and no runtime traces.
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal class ProfileSwitchVisuUpdaterRuntimeTraceToTrace : ProfileSwitchUpdaterBase
    {
        public override int Ordinal
        {
            get { return 1030; }
        }

        public override bool IsToUpdate(IVisualObject vo)
        {
            return IsToReplace(vo, "VisuFbElemRuntimeTrace", "VisuFbElemTrace");
        }

        public override void Update(IVisualObject vo)
        {
            Replace(APEnvironment.CreateElementConverterRuntimeTraceToTrace(), vo);
        }
    }
}
