// A one-time updater of the profile switch
// (its element fix is not written; see ProfileSwitchUpdaterBase).

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal class ButtonFontColorUpdaterToStyleValue : ProfileSwitchUpdaterBase
    {
        public override int Ordinal
        {
            get { return 1120; }
        }
    }
}
