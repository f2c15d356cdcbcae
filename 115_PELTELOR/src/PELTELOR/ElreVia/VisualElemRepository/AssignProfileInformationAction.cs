// Gives a profile its profile information;
// Undo gives back the one it had.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class AssignProfileInformationAction : IUndoAction
    {
        private readonly VisualizationProfile _profile;
        private readonly ProfileInformation _newInfo;
        private ProfileInformation _oldInfo;

        public AssignProfileInformationAction(VisualizationProfile profile, ProfileInformation profileInfo)
        {
            _profile = profile;
            _newInfo = profileInfo;
        }

        public object Redo()
        {
            // Only a loaded profile's information is recorded; for a profile not yet loaded the
            // old value is null, so Undo leaves the profile with null information.
            _oldInfo = _profile.IsProfileLoaded ? _profile.ProfileInfo : null;
            _profile.ProfileInfo = _newInfo;
            return _profile;
        }

        public object Undo()
        {
            // Restores whatever the last Redo recorded; called before any Redo, it sets null.
            _profile.ProfileInfo = _oldInfo;
            return _profile;
        }

        public void Finish()
        {
        }
    }
}
