// Stand-in for the platform's profile list: the profiles of this machine, one file NAME.profile
// each in the profiles folder.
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

        public ProfileList(string stFolder)
        {
            Folder = stFolder;
        }

        public string Folder { get; private set; }

        string FileOf(string stProfile)
        {
            if (string.IsNullOrEmpty(stProfile) || stProfile.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException(string.Format("Invalid profile name '{0}'.", stProfile));
            return Path.Combine(Folder, stProfile + EXTENSION);
        }

        public string[] GetProfiles()
        {
            if (!Directory.Exists(Folder))
                return new string[0];
            return Directory.GetFiles(Folder, "*" + EXTENSION).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        IEnumerable<string> IInformationalProfileList.GetProfiles()
        {
            return GetProfiles();
        }

        public bool ProfileExists(string stProfile)
        {
            return File.Exists(FileOf(stProfile));
        }

        /// <summary>Null when there is no such profile.</summary>
        public Profile GetProfile(string stProfile)
        {
            string file = FileOf(stProfile);
            return File.Exists(file) ? Profile.FromFile(file) : null;
        }

        public Profile CreateProfile(string stProfile)
        {
            var profile = new Profile();
            SaveProfile(stProfile, profile);
            return profile;
        }

        public void SaveProfile(string stProfile, Profile profile)
        {
            string file = FileOf(stProfile);
            Directory.CreateDirectory(Folder);
            using (FileStream fs = File.Create(file))
                profile.Save(fs);
        }

        public void DeleteProfile(string stProfile)
        {
            File.Delete(FileOf(stProfile));
        }

        /// <summary>Adds a profile file (NAME.profile) to the list under its name.</summary>
        public void ImportProfile(string stPath)
        {
            Profile profile = Profile.FromFile(stPath);
            SaveProfile(Path.GetFileNameWithoutExtension(stPath), profile);
        }
    }
}
