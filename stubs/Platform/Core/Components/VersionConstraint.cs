// Stand-in for the platform's plug-in version constraint: which of the installed versions of a
// plug-in a profile takes. A profile file keeps each constraint as its text ("newest",
// ">=VERSION" or an exact version), which is also how a constraint shows.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public abstract class VersionConstraint : IVersionConstraint
    {
        /// <summary>The version among these that the constraint takes, or null.</summary>
        public abstract Version FindVersionFast(IEnumerable<Version> versions);

        public Version FindVersion(IEnumerable<Version> versions)
        {
            return FindVersionFast(versions);
        }

        internal abstract string ToText();

        /// <summary>"newest", "&gt;=VERSION" (the oldest from that one on) or an exact version.</summary>
        internal static VersionConstraint FromText(string stText)
        {
            if (stText == NewestVersionConstraint.Text)
                return new NewestVersionConstraint();
            if (stText.StartsWith(OldestAfterVersionConstraint.Prefix))
                return new OldestAfterVersionConstraint(Version.Parse(stText.Substring(OldestAfterVersionConstraint.Prefix.Length)));
            return new ExactVersionConstraint(Version.Parse(stText));
        }

        public override string ToString()
        {
            return ToText();
        }
    }
}
