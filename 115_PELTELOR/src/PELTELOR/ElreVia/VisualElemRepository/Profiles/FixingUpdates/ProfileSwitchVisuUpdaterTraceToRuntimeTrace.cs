// A one-time updater of the profile switch that
// replaces the trace elements of a visualization by runtime trace elements (114's converter, which
// the part's dependency bag holds for it) when the new profile has runtime traces and no traces.
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal class ProfileSwitchVisuUpdaterTraceToRuntimeTrace : ProfileSwitchUpdaterBase
    {
        public override int Ordinal
        {
            get { return 1020; }
        }

        public override bool IsToUpdate(IVisualObject vo)
        {
            return IsToReplace(vo, "VisuFbElemTrace", "VisuFbElemRuntimeTrace");
        }

        public override void Update(IVisualObject vo)
        {
            Replace(APEnvironment.CreateElementConverterTraceToRuntimeTrace(), vo);
        }
    }
}
