/*
 * Compiler version range that starts at one given version and is open at the top, its upper bound
 * being the largest value Version can hold.
 */
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    class SingleCompilerVersion : ICompilerVersionRange
    {
        Version m_version;

        internal SingleCompilerVersion(Version version)
        {
            if (version == null)
                throw new ArgumentNullException("version");
            m_version = version;
        }

        public Version FromVersion
        {
            get { return m_version; }
        }

        public Version ToVersion
        {
            // A new Version is built on each call; Equals compares versions by value, so fresh
            // instances still compare equal.
            get { return new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue); }
        }

        public override bool Equals(object obj)
        {
            ICompilerVersionRange other = obj as ICompilerVersionRange;
            return other != null && other.FromVersion == this.FromVersion && other.ToVersion == this.ToVersion;
        }

        public override int GetHashCode()
        {
            return this.FromVersion.GetHashCode() ^ this.ToVersion.GetHashCode();
        }

        public override string ToString()
        {
            return m_version.ToString();
        }
    }

}
