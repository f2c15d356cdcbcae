// Stand-in for the platform's package interfaces: an update of a package.
namespace PELTELOR.ElreVia.PackageManagement
{
    public class UpdateInfo : IUpdateInfo
    {
        public UpdateInfo(UpdateType updateType)
        {
            UpdateType = updateType;
        }

        public UpdateType UpdateType { get; private set; }

        public string Version { get; set; }

        public string Info { get; set; }

        public string UpdateURL { get; set; }
    }
}
