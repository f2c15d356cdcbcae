// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public class Profile
    {
        public static Profile FromFile(string extractedLocalPath)
        {
            throw new NotImplementedException();
        }

        public static Profile FromStream(FileStream fs)
        {
            throw new NotImplementedException();
        }

        public Profile()
        {
        }
        public VersionConstraint GetVersionConstraint(Guid entry)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Guid> GetEntries()
        {
            throw new NotImplementedException();
        }

        public void AddControlledExtension(string stOriginator, Guid pluginGuid, Version pluginVersion)
        {
            throw new NotImplementedException();
        }

        public void SetVersionConstraint(Guid plugInGuid, object svnRequirement)
        {
            throw new NotImplementedException();
        }

        public void SetExtension(Guid plugInGuid, bool arg1)
        {
            throw new NotImplementedException();
        }

        public bool HasExtensions()
        {
            throw new NotImplementedException();
        }

        public void RemoveControlledExtension(string stOriginator, Guid plugInGuid)
        {
            throw new NotImplementedException();
        }

        public Version GetControlledExtension(string stOriginator, Guid plugInGuid)
        {
            throw new NotImplementedException();
        }
    }
}
