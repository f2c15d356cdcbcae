// One library of a visualization profile,
// by its display name "Title, Version (Company)" and its use in the profile.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Only the display name and the usage are stored. Title, version and company are parsed from
    /// the display name on every read.
    /// </summary>
    [TypeGuid("{52563469-ca3e-412e-b595-b72f7dcc36df}")]
    public class SingleLibraryInformation : GenericObject2, IVisualizationLibrary
    {
        [DefaultSerialization("DisplayName"), DefaultDuplication(DuplicationMethod.Value)]
        private string _stDisplayName;

        [DefaultSerialization("UsageType"), DefaultDuplication(DuplicationMethod.Value)]
        private VisuLibraryUsage _usage;

        public SingleLibraryInformation()
        {
        }

        public SingleLibraryInformation(string stDisplayName, VisuLibraryUsage usage)
        {
            _stDisplayName = stDisplayName;
            _usage = usage;
        }

        public string DisplayName
        {
            get { return _stDisplayName; }
        }

        public VisuLibraryUsage UsageType
        {
            get { return _usage; }
        }

        public string Title
        {
            get { return Part(0); }
        }

        public Version Version
        {
            get
            {
                Version v;
                return Version.TryParse(Part(1), out v) ? v : null;
            }
        }

        public string Company
        {
            get { return Part(2); }
        }

        /// <summary>A library is referenced in projects by a placeholder named after its title.</summary>
        public string PlaceholderName
        {
            get { return Title; }
        }

        /// <summary>0: title, 1: version, 2: company of "Title, Version (Company)".</summary>
        private string Part(int nIndex)
        {
            // A null display name gives empty parts, so Title and Company are empty and Version is
            // null.
            if (_stDisplayName == null)
                return string.Empty;
            int nComma = _stDisplayName.IndexOf(',');
            // The first comma ends the title, and the last parentheses hold the company, so
            // parentheses earlier in the name do not count.
            int nOpen = _stDisplayName.LastIndexOf('(');
            int nClose = _stDisplayName.LastIndexOf(')');
            // Without a comma followed by "(" and then ")", the whole trimmed name is the title,
            // and version and company are empty. For example, "MyLib" gives the title MyLib.
            if (nComma < 0 || nOpen < nComma || nClose < nOpen)
                return nIndex == 0 ? _stDisplayName.Trim() : string.Empty;
            switch (nIndex)
            {
                case 0: return _stDisplayName.Substring(0, nComma).Trim();
                case 1: return _stDisplayName.Substring(nComma + 1, nOpen - nComma - 1).Trim();
                default: return _stDisplayName.Substring(nOpen + 1, nClose - nOpen - 1).Trim();
            }
        }

        public override string ToString()
        {
            // Returns the display name unchanged, or null when none is set.
            return _stDisplayName;
        }
    }
}
