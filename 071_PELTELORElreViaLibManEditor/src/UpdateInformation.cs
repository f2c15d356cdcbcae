/*
 * Holds one library's update offer: the display name it was found under, title, current version
 * and company parsed from that name, the versions offered, and the version the user picks.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>Defines which versions of a library are available and which one should be installed.</summary>
    internal class UpdateInformation
    {
        internal readonly string DisplayName;
        internal readonly string Title;
        internal readonly AbstractVersion CurrentVersion;
        internal readonly string Company;
        internal readonly Version[] AvailableUpdateVersions;
        /// <summary>
        /// The only writable field; the save step skips entries where it is still null.
        /// </summary>
        internal Version SelectedUpdateVersion;
        internal readonly string HardCodedLibDisplayName = string.Empty;

        internal UpdateInformation(string stDisplayName, Version[] availableUpdateVersions, string stHardCodedLibDisplayName)
        {
            DisplayName = stDisplayName;

            Common.ParseDisplayName(DisplayName,out Title, out CurrentVersion, out Company);

            LList<Version> versions = new LList<Version>();
            // Reverses the given order; the caller sorts ascending, so [1.0, 1.2, 2.0] becomes
            // [2.0, 1.2, 1.0], newest first.
            for (int i = availableUpdateVersions.Length -1; i >= 0; i--)
            {
                versions.Add(availableUpdateVersions[i]);
            }
            AvailableUpdateVersions = versions.ToArray();

            HardCodedLibDisplayName = stHardCodedLibDisplayName;
        }
    }
}
