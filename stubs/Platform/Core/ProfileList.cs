// Stand-in for the platform's profile list: the profiles are the files NAME.profile in the
// component manager's profiles folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public class ProfileList : IProfileList, IInformationalProfileList
    {
        const string EXTENSION = ".profile";

        readonly ComponentManager _manager;

        internal ProfileList(ComponentManager manager)
        {
            _manager = manager;
        }

        string Folder
        {
            get { return _manager.ProfilesFolder; }
        }

        string GetPath(string stProfile)
        {
            if (string.IsNullOrEmpty(stProfile) || stProfile.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException(string.Format("Invalid profile name '{0}'.", stProfile));
            return Path.Combine(Folder, stProfile + EXTENSION);
        }

        public string[] GetProfiles()
        {
            if (!Directory.Exists(Folder))
                return new string[0];
            return Directory.GetFiles(Folder, "*" + EXTENSION).Select(Path.GetFileNameWithoutExtension).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        IEnumerable<string> IInformationalProfileList.GetProfiles()
        {
            return GetProfiles();
        }

        /// <summary>Reads the profile's file; null when there is no such profile.</summary>
        public Profile GetProfile(string stProfile)
        {
            string stPath = GetPath(stProfile);
            return File.Exists(stPath) ? Profile.FromFile(stPath) : null;
        }

        /// <summary>A new empty profile; it is stored once it is saved.</summary>
        public Profile CreateProfile(string stProfile)
        {
            return new Profile();
        }

        public void SaveProfile(string stProfile, Profile profile)
        {
            string stPath = GetPath(stProfile);
            Directory.CreateDirectory(Folder);
            profile.Save(stPath);
        }

        public void DeleteProfile(string stProfile)
        {
            File.Delete(GetPath(stProfile));
        }

        /// <summary>Adds a profile file (NAME.profile) to the list under its name.</summary>
        public void ImportProfile(string stPath)
        {
            SaveProfile(Path.GetFileNameWithoutExtension(stPath), Profile.FromFile(stPath));
        }
    }
}
