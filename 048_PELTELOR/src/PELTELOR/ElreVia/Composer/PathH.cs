using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Provides useful methods for dealing with (instance) paths.
    /// Instance paths are sequences of instance names that are
    /// evaluated from top to bottom.
    /// An example instance path would be IO_CONFIG.BusTerminal.M1
    /// </summary>
    static class PathH
    {
        /// <summary>
        /// Follows a relative path.
        /// <paramref name="toplevel"/> contains the toplevel instances
        /// of the current project including any device instances.
        /// <paramref name="mosCur"/> is the module from which the relative path
        /// is traced.
        /// </summary>
        public static IModuleInstance FollowRelativePath (IEnumerable<IModuleInstance> toplevel,
            IMetaObjectStub mosCur, DPath path)
        {
            IModuleInstance mi = OH.Resolve<IModuleInstance>(mosCur);
            return FollowRelativePath(toplevel, mi, path);
        }

        /// <summary>
        /// Follows a relative path.
        /// <paramref name="toplevel"/> contains the toplevel instances
        /// of the current project including any device instances.
        /// <paramref name="mi"/> is the instance from which the relative path
        /// is traced.
        /// </summary>
        public static IModuleInstance FollowRelativePath (IEnumerable<IModuleInstance> toplevel,
            IModuleInstance mi, DPath path)
        {
            IModuleInstance miCur = mi;
            bool bFail = false;
            // The loop stops at the first failed step and returns the instance reached so far,
            // which is null after a failed lookup.
            for (int i = 0; !bFail && i != path.NumComponents; i++)
                if (path[i] == "..")
                {
                    // A ".." above the toplevel ends the walk; the instance stays null.
                    if (miCur == null)
                        bFail = true;
                    else
                        miCur = miCur.Parent;
                }
                else if (miCur == null)
                {
                    // Once ".." has climbed to null, the next name is looked up among the toplevel
                    // instances, so the path can re-enter from the top.
                    miCur = GenH.GetToplevelInstByName(toplevel, path[i]);
                    if (miCur == null)
                        bFail = true;
                }
                else
                {
                    miCur = GetSubmoduleByName(miCur, path[i]);
                    if (miCur == null)
                        bFail = true;
                }
            return miCur;
        }

        /// <summary>
        /// Follows an absolute path.
        /// <paramref name="toplevel"/> contains the toplevel instances
        /// of the current project including any device instances.
        /// </summary>
        public static IModuleInstance FollowAbsolutePath (IEnumerable<IModuleInstance> toplevel,
            DPath path)
        {
            IModuleInstance miCur = null;
            IEnumerable<IModuleInstance> miSearchCur = toplevel;
            // An empty path returns null. Name matching ignores case at every level.
            for (int i = 0; i != path.NumComponents; i++)
            {
                // Each step searches only the children of the previous match.
                miCur = Fun.Find(mi_ => GenH.StrEqCI(path[i], mi_.InstanceName), miSearchCur);
                if (miCur == null)
                    return null;
                miSearchCur = GenH.Submodules(miCur);
            }
            return miCur;
        }

        private static IModuleInstance GetSubmoduleByName (IModuleInstance mi, string stName)
        {
            // Returns null when no submodule has this name, compared without case.
            return Fun.Find(mi_ => GenH.StrEqCI(stName, mi_.InstanceName), GenH.Submodules(mi));
        }

        /// <summary>
        /// Returns the relative path necessary to get from <paramref name="mosCur"/>'s module
        /// to <paramref name="mosTarget"/>'s module.
        /// </summary>
        public static DPath GetRelativePath (this IMetaObjectStub mosCur, IMetaObjectStub mosTarget)
        {
            var miCur = OH.Resolve<IModuleInstanceObject>(mosCur);
            var miTarget = OH.Resolve<IModuleInstanceObject>(mosTarget);
            return GetRelativePath(miCur, miTarget);
        }

        /// <summary>
        /// Returns the relative path necessary to get from <paramref name="miCur"/>'s module
        /// to <paramref name="miTarget"/>'s module.
        /// </summary>
        public static DPath GetRelativePath (IModuleInstance miCur, IModuleInstance miTarget)
        {
            return GetRelativePath(GenH.GetInstancePath(miCur), GenH.GetInstancePath(miTarget));
        }

        /// <summary>
        /// Returns the relative path necessary to get from <paramref name="p1"/>'s target
        /// to <paramref name="p2"/>'s target.
        /// </summary>
        public static DPath GetRelativePath (DPath p1, DPath p2)
        {
            // Computes the length of the common prefix; i stays at nSmaller when one path is a
            // prefix of the other, and the loop stops at the first differing component.
            int nSmaller = Math.Min(p1.NumComponents, p2.NumComponents);
            int i = nSmaller;
            for (int j = 0; j != nSmaller && i == nSmaller; j++)
                if (p1[j] != p2[j])
                    i = j;
            // One ".." per component of p1 past the common prefix, then the rest of p2. Example:
            // p1 = A.B.C, p2 = A.D gives i = 1 and the result ..,..,D.
            var p = new DPath(Fun.TakeN(p1.NumComponents - i, Fun.Rep("..")));
            return p + DPath.SubPath(p2, i);
        }

        /// <summary>
        /// Constructs a new path by appending p2 to p1.
        /// If p2 starts with a sequence of "..", the last n elements of p1 are replaced
        /// by the ".." sequence at the beginning of p2.
        /// </summary>
        public static DPath Join (DPath p1, DPath p2)
        {
            // Leading ".." components count as the relative part of each path; only the non-".."
            // part of p1 can be cancelled by p2's leading "..".
            int nRelSuffix1 = GetRelSuffixLen(p1);
            int nRelSuffix2 = GetRelSuffixLen(p2);
            // Example: p1 = A.B.C and p2 = ..,..,X give nSave = 2 and the result A.X. If p2 has
            // more ".." than p1 has names, the surplus ".." stay in the result.
            int nSave = Math.Min(nRelSuffix2, p1.NumComponents - nRelSuffix1);
            return DPath.SubPath(p1, 0, p1.NumComponents - nSave) + DPath.SubPath(p2, nSave);
        }

        /// <summary>
        /// Counts the leading ".." components, despite the name.
        /// </summary>
        private static int GetRelSuffixLen (DPath p)
        {
            int nLen = p.NumComponents;
            int i = 0;
            while (i != nLen && p[i] == "..")
                i++;
            return i;
        }
    }
}
