// Sets the interface version (as written to
// the profile's "interfaceversioninfo" file) in the profile's information; Undo sets the old one.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class AssignInterfaceVersionAction : IUndoAction
    {
        private readonly VisualizationProfile _profile;
        private readonly string _stInterfaceVersion;
        /// <summary>
        /// Not readonly: filled by Redo, and stays null if Redo never ran or found no profile
        /// information, so Undo then writes null.
        /// </summary>
        private VersionInfo _oldVersion;

        public AssignInterfaceVersionAction(VisualizationProfile profile, string stInterfaceVersion)
        {
            _profile = profile;
            _stInterfaceVersion = stInterfaceVersion;
        }

        public object Redo()
        {
            ProfileInformation info = _profile.ProfileInfo;
            if (info != null)
            {
                // The old version is taken at each Redo, so a Redo after Undo records the restored
                // value again; a null version string clears the version instead of building a
                // VersionInfo.
                _oldVersion = info.InterfaceVersionInfo;
                info.InterfaceVersionInfo = _stInterfaceVersion != null ? new VersionInfo(_stInterfaceVersion) : null;
            }
            return _profile;
        }

        public object Undo()
        {
            if (_profile.ProfileInfo != null)
                _profile.ProfileInfo.InterfaceVersionInfo = _oldVersion;
            return _profile;
        }

        public void Finish()
        {
        }
    }
}
