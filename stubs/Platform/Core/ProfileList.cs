// Stand-in for the platform's profile list: the profiles are the files NAME.profile in the
// component manager's profiles folder.
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public class ProfileList
    {
        const string EXTENSION = ".profile";

        readonly ComponentManager _manager;

        internal ProfileList(ComponentManager manager)
        {
            _manager = manager;
        }

        string GetPath(string stProfile)
        {
            return Path.Combine(_manager.ProfilesFolder, stProfile + EXTENSION);
        }

        public string[] GetProfiles()
        {
            if (!Directory.Exists(_manager.ProfilesFolder))
                return new string[0];
            return Directory.GetFiles(_manager.ProfilesFolder, "*" + EXTENSION).Select(Path.GetFileNameWithoutExtension).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        /// <summary>Reads the profile's file; a profile that does not exist fails.</summary>
        public Profile GetProfile(string stProfile)
        {
            return Profile.FromFile(GetPath(stProfile));
        }

        /// <summary>A new empty profile; it is stored once it is saved.</summary>
        public Profile CreateProfile(string stProfile)
        {
            return new Profile();
        }

        public void DeleteProfile(string stProfileName)
        {
            throw new NotImplementedException();
        }

        public void ImportProfile(string extractedLocalPath)
        {
            throw new NotImplementedException();
        }

        public void SaveProfile(string currentTargetProfile, Profile profile)
        {
            Directory.CreateDirectory(_manager.ProfilesFolder);
            profile.Save(GetPath(currentTargetProfile));
        }
    }
}
