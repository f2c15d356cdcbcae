/*
 * Holds two dollar-delimited marker strings as static readonly fields, so callers read them at run
 * time instead of compiling them in.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SourceControl
{
    [ReleasedClass]
    public static class SpecialVersions
    {
        public static readonly string LOCAL = "$LOCAL$";
        public static readonly string HEAD = "$HEAD$";
    }
}
