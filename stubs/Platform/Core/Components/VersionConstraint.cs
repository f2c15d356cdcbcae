// Stand-in for the platform's plug-in version constraint: which of the installed versions of a
// plug-in a profile takes. A profile file keeps each constraint as its text.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public abstract class VersionConstraint
    {
        /// <summary>The version among these that the constraint takes, or null.</summary>
        public abstract Version FindVersionFast(IEnumerable<Version> versions);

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
    }
}
