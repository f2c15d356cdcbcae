// Stand-in for the platform's version constraint: which of the installed versions of a plug-in a
// profile means. Its text form ("Newest", "1.2.3.4", "OldestAfter 1.2") is how profiles store it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public abstract class VersionConstraint : IVersionConstraint
    {
        /// <summary>The version the constraint picks among those given, or null.</summary>
        public abstract Version FindVersionFast(IEnumerable<Version> versions);

        public Version FindVersion(IEnumerable<Version> versions)
        {
            return FindVersionFast(versions);
        }

        /// <summary>Reads the text form back; null for an empty or unknown text.</summary>
        public static VersionConstraint Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            if (text == NewestVersionConstraint.Text)
                return new NewestVersionConstraint();
            if (text.StartsWith(OldestAfterVersionConstraint.Prefix))
                return new OldestAfterVersionConstraint(new Version(text.Substring(OldestAfterVersionConstraint.Prefix.Length)));
            return new ExactVersionConstraint(new Version(text));
        }

        protected static IEnumerable<Version> Valid(IEnumerable<Version> versions)
        {
            return versions == null ? Enumerable.Empty<Version>() : versions.Where(v => v != null);
        }

        public override bool Equals(object obj)
        {
            return obj is VersionConstraint && obj.GetType() == GetType() && obj.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
