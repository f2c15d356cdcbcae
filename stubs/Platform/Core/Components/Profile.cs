// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class Profile
    {
        public static PELTELOR.ElreVia.Core.Components.Profile FromFile(string extractedLocalPath)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.Components.Profile FromStream(System.IO.FileStream fs)
        {
            throw new System.NotImplementedException();
        }

        public Profile()
        {
        }
        public PELTELOR.ElreVia.Core.Components.VersionConstraint GetVersionConstraint(System.Guid entry)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<System.Guid> GetEntries()
        {
            throw new System.NotImplementedException();
        }

        public void AddControlledExtension(string stOriginator, System.Guid pluginGuid, System.Version pluginVersion)
        {
            throw new System.NotImplementedException();
        }

        public void SetVersionConstraint(System.Guid plugInGuid, object svnRequirement)
        {
            throw new System.NotImplementedException();
        }

        public void SetExtension(System.Guid plugInGuid, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public bool HasExtensions()
        {
            throw new System.NotImplementedException();
        }

        public void RemoveControlledExtension(string stOriginator, System.Guid plugInGuid)
        {
            throw new System.NotImplementedException();
        }

        public System.Version GetControlledExtension(string stOriginator, System.Guid plugInGuid)
        {
            throw new System.NotImplementedException();
        }
    }
}
