namespace PELTELOR.ElreVia.DataSourceObject
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;

    using ILibManObject = PELTELOR.ElreVia.LibManObject.ILibManObject;

    #endregion

    /// <summary>
    /// Class that is used to cache the namespace names which are used for external variables
    /// This class is used from the variable declaration for external variables
    /// </summary>
    public class NamespacesCache : INamespacesCache
    {

        /// <summary>
        /// Cache per application, filled once on the first lookup for that application and never
        /// refreshed or cleared, so libraries added later are not seen by that application's entry.
        /// </summary>
        private Dictionary<Guid, Dictionary<string, string>> _appGuid2ProjectId2Namespace = new Dictionary<Guid, Dictionary<string, string>>();

        /// <summary>
        /// Gets the namespace.
        /// </summary>
        /// <param name="application">The application .</param>
        /// <param name="projectId">The project id. This is the id of the project containing the library</param>
        /// <returns>System.String.</returns>
        /// <exception cref="System.ArgumentNullException">projectId</exception>
        public string GetNamespace(Guid application, string projectId)
        {
            if (projectId == null)
                throw new ArgumentNullException("projectId");

            // A project that is not open, or is open but not a library, gives an empty string,
            // while a library project missing from the application's table gives null.
            var proj = GetProjectById(projectId);

            if (proj == null || !proj.Library)
                return string.Empty;

            Dictionary<string, string> projectId2Namespace;

            if (!_appGuid2ProjectId2Namespace.TryGetValue(application, out projectId2Namespace))
            {
                // The whole table for the application is built at once, so the first lookup for an
                // application pays for walking every library manager; later lookups are dictionary
                // hits.
                projectId2Namespace = GetNamespacesTable(application);
                _appGuid2ProjectId2Namespace.Add(application, projectId2Namespace);
            }

            string name;

            if (projectId2Namespace.TryGetValue(projectId, out name))
            {
                return name;
            }

            return null;
        }

        /// <summary>
        /// Searches the project with the specified guid in the open projects. If no open project has the guid then null is returned.
        /// </summary>
        /// <param name="stId">guid of the project which should be found</param>
        /// <returns>found project with the guid</returns>
        private static IProject GetProjectById(string stId)
        {
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                // Project ids are compared ignoring case, matching the case-insensitive comparer
                // of the namespace table.
                if (String.Compare(proj.Id, stId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return proj;
                }
            }
            return null;
        }

        /// <summary>
        /// Fills the namespace table for all libraries included in one application.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <exception cref="System.InvalidOperationException">FillNamespaceTable only allowed when there is a primary project</exception>
        private Dictionary<string, string> GetNamespacesTable(Guid application)
        {
            var prj = APEnvironment.Engine.Projects.PrimaryProject;

            if (prj == null)
            {
                // The primary project is where the library managers are searched, so without it no
                // table can be built.
                throw new InvalidOperationException("FillNamespaceTable only allowed when there is a primary project");
            }

            // Keys are library display names, compared ignoring case; the first entry for a name
            // wins and later duplicates are dropped.
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (ILibManObject6 lmo in GetLibraryManagers(prj.Handle, application))
            {
                this.AddLibrariesRecursive(lmo, lmo.GetLibraryHierarchy(), result);
            }

            return result;
        }

        /// <summary>
        /// Adds the librariesrecursive.
        /// </summary>
        /// <param name="lmo">The lmo.</param>
        /// <param name="libs">The libs.</param>
        /// <param name="result">The result.</param>
        private void AddLibrariesRecursive(ILibManObject6 lmo, IEnumerable<ILibManNode> libs, Dictionary<string, string> result)
        {
            Debug.Assert(lmo != null, "lmo != null");
            Debug.Assert(libs != null, "lib != null");
            Debug.Assert(result != null, "result != null");

            foreach (var lib in libs)
            {
                // Nodes with a RecursionNode are skipped so a library reached again through a
                // cycle is not added twice. Every node at one level is added before any child is
                // visited, so a library keeps the namespace of its shallowest occurrence.
                if (lib.RecursionNode == null && lib.ManagedLibrary != null && !result.ContainsKey(lib.ManagedLibrary.DisplayName))
                {
                    result.Add(lib.ManagedLibrary.DisplayName, this.GetNamespaceFromNode(lmo, lib));
                }
            }

            // Children are still walked for skipped nodes, so libraries below a recursion node or
            // a duplicate can still be found.
            foreach (var lib in libs)
                this.AddLibrariesRecursive(lmo, lib.ChildNodes, result);
        }

        /// <summary>
        /// Gets the name of the namespace from node.
        /// </summary>
        /// <param name="lmo">The lmo.</param>
        /// <param name="lib">The lib.</param>
        /// <returns>System.String.</returns>
        private string GetNamespaceFromNode(ILibManObject6 lmo, ILibManNode lib)
        {
            Debug.Assert(lmo != null, "lmo != null");
            Debug.Assert(lib != null, "");

            var result = new List<string>();

            // Walks from the node up to the root, collecting each level's namespace; reversed and
            // joined this gives a path such as "Outer.Inner" for a library Inner referenced by
            // Outer.
            while (lib != null)
            {
                var lmi = ((ILibManObject)lmo).Find(lib.Id);
                Debug.Assert(lmi != null, "lmi != null");

                result.Add(lmi.Namespace);
                lib = lib.ParentNode;
            }

            result.Reverse();

            return String.Join(".", result.ToArray());
        }

        /// <summary>
        /// Gets the library managers of the project that are top level or belong to the application.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="application">The application.</param>
        /// <returns>IEnumerable&lt;ILibManObject6&gt;.</returns>
        /// <exception cref="System.InvalidOperationException">Interface ILibManObject6 not implemented. Please use older compilerversion</exception>
        private IEnumerable<ILibManObject6> GetLibraryManagers(int projectHandle, Guid application)
        {
            Debug.Assert(projectHandle >= 0, "projectHandle >= 0");

            List<ILibManObject6> result = new List<ILibManObject6>();

            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);

                Debug.Assert(mos != null, "mos != null");

                if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
                {
                    // Only library managers at the top level of the project (empty parent) or
                    // placed directly below the given application are used; those of other
                    // applications are ignored.
                    if (mos.ParentObjectGuid == Guid.Empty || mos.ParentObjectGuid == application) //library manager 
                    {
                        var mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);

                        Debug.Assert(mo != null, "mo != null");

                        var lmo = mo.Object as ILibManObject6;

                        if( lmo == null )
                        {
                            // Older library manager objects without ILibManObject6 stop the whole
                            // lookup instead of being skipped.
                            throw new InvalidOperationException("Interface ILibManObject6 not implemented. Please use older compilerversion");
                        }

                        result.Add(lmo);
                    }
                }
            }

            return result;
        }
    }
}
