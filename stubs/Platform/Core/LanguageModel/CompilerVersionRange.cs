// Stand-in for the platform: a range of compiler versions, "" (any), "FROM" (from FROM on) or
// "FROM-TO"; equal to any range with the same bounds.
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CompilerVersionRange : ICompilerVersionRange
    {
        public static readonly Version MIN_VERSION = new Version(0, 0, 0, 0);

        public static readonly Version MAX_VERSION = new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);

        /// <exception cref="FormatException">A bound is no version.</exception>
        public CompilerVersionRange(string stCompilerVersionRange)
        {
            string st = (stCompilerVersionRange ?? string.Empty).Trim();
            int nDash = st.IndexOf('-');
            string stFrom = nDash < 0 ? st : st.Substring(0, nDash).Trim();
            string stTo = nDash < 0 ? string.Empty : st.Substring(nDash + 1).Trim();
            FromVersion = stFrom.Length == 0 ? MIN_VERSION : Version.Parse(stFrom);
            ToVersion = stTo.Length == 0 ? MAX_VERSION : Version.Parse(stTo);
        }

        /// <summary>A missing bound is open.</summary>
        public CompilerVersionRange(Version fromVersion, Version toVersion)
        {
            FromVersion = fromVersion ?? MIN_VERSION;
            ToVersion = toVersion ?? MAX_VERSION;
        }

        public Version FromVersion { get; private set; }

        public Version ToVersion { get; private set; }

        public override bool Equals(object obj)
        {
            ICompilerVersionRange other = obj as ICompilerVersionRange;
            return other != null && other.FromVersion == FromVersion && other.ToVersion == ToVersion;
        }

        public override int GetHashCode()
        {
            return FromVersion.GetHashCode() ^ ToVersion.GetHashCode();
        }

        public override string ToString()
        {
            if (ToVersion == MAX_VERSION)
                return FromVersion == MIN_VERSION ? string.Empty : FromVersion.ToString();
            return FromVersion + "-" + ToVersion;
        }
    }
}
