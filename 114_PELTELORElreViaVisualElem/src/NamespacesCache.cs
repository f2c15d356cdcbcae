/*
 * Builds a case-insensitive map from managed library display names to dotted namespaces for the
 * primary project. It collects library manager objects that sit at project level or under the
 * given application. It then walks each manager's library hierarchy, and for each managed library
 * not yet in the map it joins the namespaces of the node and its ancestors, root first. The first
 * registration of a name wins, so the order of managers and of nodes decides which namespace a
 * library referenced more than once receives.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElem
{
	public class NamespacesCache
	{
        /// <summary>
        /// Does nothing; all members are static.
        /// </summary>
        public NamespacesCache()
		{

		}

        /// <summary>
        /// Returns a map from managed libraries to the namespace of that library.
        /// The namespaces of nested libraries are prefixed by the namespaces of their parents, separated by dots.
        /// </summary>
        /// <param name="application">The guid of the application. Libraries at project level are always added.</param>
        public static Dictionary<string, string> GetNamespacesTable(Guid application)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            // Without a primary project there is nothing to scan, so the call fails instead of
            // returning an empty map.
            if (project == null) { throw new InvalidOperationException("FillNamespaceTable only allowed when there is a primary project"); }

            // Keys ignore case, so "Util" and "util" count as the same library and only the first
            // one is kept.
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Each manager adds to the same map, so libraries found by an earlier manager keep
            // their namespace.
            foreach (ILibManObject6 lmo in GetLibraryManagers(project.Handle, application))
            {
                AddLibrariesRecursive(lmo, lmo.GetLibraryHierarchy(), result);
            }

            return result;
        }

		/// <summary>
		/// Registers every library of one level before descending. A library that appears both here
		/// and deeper under a sibling therefore keeps the namespace from this shallower path.
		/// Deeper levels are then handled one subtree after another.
		/// </summary>
		private static void AddLibrariesRecursive(
            ILibManObject6 lmo,
            IEnumerable<ILibManNode> libs,
            Dictionary<string, string> result)
		{
            Debug.Assert(lmo != null, "lmo != null");
            Debug.Assert(libs != null, "lib != null");
            Debug.Assert(result != null, "result != null");

			foreach (ILibManNode libManNode in libs)
			{
                if (libManNode.RecursionNode != null) { continue; } // Cylic reference; Be seen is done 

                // Nodes without a managed library are skipped for the map, but their children are
                // still visited by the second loop.
                if (libManNode.ManagedLibrary == null) { continue; } // not an error, but we care only about manager libraries
                if (result.ContainsKey(libManNode.ManagedLibrary.DisplayName)) { continue; } // valid - such a library could have been referenced more than once

                result.Add(libManNode.ManagedLibrary.DisplayName, GetNamespaceFromNode(lmo, libManNode));
			}

            // Done with downside, now we recurse through all references
            foreach (ILibManNode libManNode in libs)
            {
                if (libManNode.RecursionNode != null) { continue; } // Cyclic reference
                // Because recursion nodes are skipped in both loops, the walk never follows a
                // reference cycle.
                AddLibrariesRecursive(lmo, libManNode.ChildNodes, result);
            }
		}

        /// <summary>
        /// Walks up through ParentNode, looks up each id in the manager and then reverses the
        /// parts. For example, a library with namespace "c" under a parent with namespace "a"
        /// collects ["c", "a"], which joins to "a.c".
        /// </summary>
        private static String GetNamespaceFromNode(ILibManObject6 lmo, ILibManNode lib)
        {
            Debug.Assert(lmo != null, "lmo != null");
            Debug.Assert(lib != null, "");

            List<string> namespaceParts = new List<string>();
            while (lib != null)
            {
                ILibManItem lmi = lmo.Find(lib.Id);
                Debug.Assert(lmi != null, "lmi != null");
                namespaceParts.Add(lmi.Namespace);
                lib = lib.ParentNode;
            }
            namespaceParts.Reverse();
            return String.Join(".", namespaceParts.ToArray());
        }

        /// <summary>
        /// Returns managers in the order GetAllObjects yields them, and that order decides which
        /// namespace wins in GetNamespacesTable.
        /// </summary>
        private static IEnumerable<ILibManObject6> GetLibraryManagers(int projectHandle, Guid application)
        {
            Debug.Assert(projectHandle >= 0, "projectHandle >= 0");

            List<ILibManObject6> result = new List<ILibManObject6>();
            IEnumerable<Guid> guids = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);
            foreach (Guid guid in guids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                Debug.Assert(mos != null, "mos != null");
                // A parent of Guid.Empty marks a project-level object, so passing Guid.Empty as
                // the application selects only those.
                if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType) &&
                    (mos.ParentObjectGuid == Guid.Empty || mos.ParentObjectGuid == application))
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
                    Debug.Assert(mo != null, "mo != null");
                    ILibManObject6 lmo = mo.Object as ILibManObject6;
                    // A matching manager that lacks ILibManObject6 aborts the whole table build
                    // instead of being skipped.
                    if (lmo == null)
                    {
                        throw new InvalidOperationException(
                            "Interface ILibManObject6 not implemented. Please use older compilerversion");
                    }
                    result.Add(lmo);

                }
            }

            return result;
        }
	}
}
