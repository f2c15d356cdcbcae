// Part 115's own class, missing from the first commit: a one-time updater of the profile switch
// (its element fix is not written; see ProfileSwitchUpdaterBase).

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal class HistogramBaseLineValueUpdater : ProfileSwitchUpdaterBase
    {
        public override int Ordinal
        {
            get { return 1060; }
        }
    }
}
