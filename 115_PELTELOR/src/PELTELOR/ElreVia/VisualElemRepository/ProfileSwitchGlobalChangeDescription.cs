// An update of a profile switch that a
// library announces for all visualizations (or for the libraries of projects).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{3d6e0a52-94b7-4c18-a2f5-7b0e1c9d8f43}")]
    public class ProfileSwitchGlobalChangeDescription : ProfileSwitchChangeDescriptionBase
    {
        // Do not remove! (necessary for serialization)
        public ProfileSwitchGlobalChangeDescription()
        {
        }

        public ProfileSwitchGlobalChangeDescription(string stUpdateName, string stLibraryTitle, string stLibraryCompany, Version changeVersion, bool bAffectsLibraries)
            : base(stUpdateName, stLibraryTitle, stLibraryCompany, changeVersion, bAffectsLibraries)
        {
        }
    }
}
