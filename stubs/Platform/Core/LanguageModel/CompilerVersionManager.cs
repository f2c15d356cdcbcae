// Stand-in for the platform's compiler version manager: the compiler version that the project uses
// (the newest one the parts know, unless set) and the comparison the code generators ask for.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [SystemInterface("_3S.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
    public class CompilerVersionManager  : ICompilerVersionManager6
    {
        public static readonly Version Newest = new Version(3, 5, 12, 0);

        public CompilerVersionManager()
        {
        }

        /// <summary>
        /// The version the project uses. A change is announced before (a listener may cancel it, then
        /// the set throws its exception) and after it is made.
        /// </summary>
        public Version Version
        {
            get { return _version; }
            set
            {
                Version previous = _version;
                if (Equals(previous, value))
                    return;
                if (CompilerVersionChanging != null)
                {
                    var changing = new Components.CompilerVersionChangingEventArgs { PreviousCompilerVersion = previous, NewCompilerVersion = value };
                    CompilerVersionChanging(this, changing);
                    if (changing.CancelReason != null)
                        throw changing.CancelReason;
                }
                _version = value;
                if (CompilerVersionChanged != null)
                    CompilerVersionChanged(this, new CompilerVersionChangedEventArgs { PreviousCompilerVersion = previous, NewCompilerVersion = value });
            }
        }

        /// <summary>The compiler versions there are: the newest one.</summary>
        public System.Collections.Generic.IEnumerable<Version> AvailableCompilerVersionsOEMFilteredNotReplaced
        {
            get { return new[] { Newest }; }
        }

        /// <summary>The project uses this compiler version (the newest one for null).</summary>
        public void SetCompilerVersion(Version version)
        {
            Version = version ?? Newest;
        }

        public Version CompilerVersionToUse()
        {
            return Version;
        }

        public bool CompilerVersionGreaterEq(int major, int minor, int build, int revision)
        {
            return Version >= new Version(major, minor, build, revision);
        }

        public bool CompilerVersionGreaterEq(int major, int minor, int build)
        {
            return CompilerVersionGreaterEq(major, minor, build, 0);
        }

        /// <summary>The versions installed here: the newest one the parts know.</summary>
        public System.Collections.Generic.IEnumerable<Version> AvailableCompilerVersions
        {
            get { return new[] { Newest }; }
        }
        public static readonly Version COMPILER_VERSION = new Version(3, 5, 19, 0);

        Version _version = Newest;

        public event CompilerVersionChangingEventHandler CompilerVersionChanging;

        public event CompilerVersionChangedEventHandler CompilerVersionChanged;

        /// <summary>The stand-in knows no OEM numbering: the version stays as it is.</summary>
        public Version MapFromInternalToOEM(Version version)
        {
            return version;
        }

        /// <summary>The text of the version as it stays.</summary>
        public string MapFromInternalToOEMText(Version version)
        {
            return version == null ? null : version.ToString();
        }
    }
}
