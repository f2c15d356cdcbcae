/*
 * Keeps module declarations in step with the managed libraries. It runs
 * ReadModuleDeclarationsCommand after all projects finish loading, after library set changes, and
 * after structure transactions touch extension module declarations or library manager objects. The
 * constructor subscribes to primary project switching, library set changes and application idle.
 * ProjectLoadFinished is subscribed only while m_bDuringProjectLoad waits for loading. Structure
 * changes merely set m_bCallReadLMAfterTransaction, and OnIdle performs the read, so several
 * transactions before the next idle cause one read.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Responsible for reloading the list of managed libraries.
    /// </summary>
    class LMEvents : IDisposable
    {
        /// <summary>
        /// True while waiting for all projects to finish loading; library set changes are ignored
        /// meanwhile because CheckAllLoaded will read anyway.
        /// </summary>
        bool m_bDuringProjectLoad;
        /// <summary>
        /// Set by a matching structure change, consumed by OnIdle, and reset on every project
        /// switch.
        /// </summary>
        bool m_bCallReadLMAfterTransaction;

        public LMEvents ()
        {
            m_bDuringProjectLoad = false;
            m_bCallReadLMAfterTransaction = false;

            SystemInstances.Engine.Projects.BeforePrimaryProjectSwitched += OnProjectSwitched;
            var libLoader = (ILibraryLoader10)OH.GetSystemInstance<ILibraryLoader>();
            libLoader.LibrarySetChanged += OnLibrarySetChanged;
            System.Windows.Forms.Application.Idle += OnIdle;
        }

        #region IDisposable Members

        public void Dispose ()
        {
            ((IObjectManager6)OH.OM).ProjectLoadFinished -= OnProjectLoadFinished;
            SystemInstances.Engine.Projects.BeforePrimaryProjectSwitched -= OnProjectSwitched;
            System.Windows.Forms.Application.Idle -= OnIdle;
            var libLoader = (ILibraryLoader10)OH.GetSystemInstance<ILibraryLoader>();
            libLoader.LibrarySetChanged -= OnLibrarySetChanged;
        }
        #endregion

        private void OnProjectSwitched (IProject oldProject, IProject newProject)
        {
            // Subscribes to load completion when a project opens from none, and unsubscribes when
            // the primary project closes while loading is still awaited.
            if (oldProject == null && !m_bDuringProjectLoad)
                ((IObjectManager6)OH.OM).ProjectLoadFinished += OnProjectLoadFinished;
            else if (newProject == null && m_bDuringProjectLoad)
                ((IObjectManager6)OH.OM).ProjectLoadFinished -= OnProjectLoadFinished;

            if (oldProject != null)
                ModuleRepository.Singleton.Clear();
            if (newProject != null)
                GetPS(newProject.Handle).TransactionCompleted += OnProjectStructureChanged;

            // Opening a project starts the waiting state and closing ends it; any pending idle
            // read is dropped.
            m_bDuringProjectLoad = newProject != null;
            m_bCallReadLMAfterTransaction = false;
        }

        private IProjectStructure2 GetPS (int nProj)
        {
            return (IProjectStructure2)OH.OM.GetProjectStructure(nProj);
        }

        private void OnProjectLoadFinished (Object sender, ProjectLoadFinishedEventArgs e)
        {
            CheckAllLoaded();
        }

        private void CheckAllLoaded ()
        {
            // Check if all projects are loaded.
            if (!Common.IsProjectLoaded(Common.PrimaryProject()))
                return;

            // Every open project, not only the primary one, must be loaded before reading.
            bool bAllLoaded = Fun.ForAll(SystemInstances.Engine.Projects.Projects, p => Common.IsProjectLoaded(p));
            if (bAllLoaded)
            {
                // The waiting state and the subscription end before the read; open ExtMDeclEditor
                // editors are reloaded after it.
                m_bDuringProjectLoad = false;
                ((IObjectManager6)OH.OM).ProjectLoadFinished -= OnProjectLoadFinished;
                ReadLM();
                ReloadExtEditors();
            }
        }

        private static void ReloadExtEditors ()
        {
            IEngine engine = SystemInstances.Engine;
            foreach (var ed in engine.EditorManager.GetEditors())
                if (ed is ExtMDeclEditor)
                    ed.Reload();
        }

        private void OnLibrarySetChanged (Object sender, LibrarySetChangedEventArgs e)
        {
            if (m_bDuringProjectLoad)
                return;

            // Only changes with an empty AppObjectGuid trigger a reload.
            if (e.AppObjectGuid != Guid.Empty)
                return;

            // Subscribes before checking, so a still-loading project triggers the read through
            // ProjectLoadFinished. If everything is already loaded, CheckAllLoaded reads
            // immediately and unsubscribes again.
            m_bDuringProjectLoad = true;
            ((IObjectManager6)OH.OM).ProjectLoadFinished += OnProjectLoadFinished;
            CheckAllLoaded();
        }

        private void OnProjectStructureChanged (object sender, PSChangedEventArgs e)
        {
            if (m_bCallReadLMAfterTransaction)
                return;

            m_bCallReadLMAfterTransaction = false;
            foreach (IPSChange change in e.Changes)
            {
                IEnumerable<IPSNode> itor2, itor3;
                itor3 = Fun.Tuple<IPSNode>();

                // Added, Removed and Modified changes scan the affected node's whole subtree for
                // extension module declarations; other actions check only the node itself. Removed
                // changes also scan the subtree for ILibManObject types. For example, removing a
                // node whose subtree holds a library manager object sets the flag even without any
                // extension module declaration.
                if (change.Action == PSChangeAction.Added || change.Action == PSChangeAction.Removed ||
                    change.Action == PSChangeAction.Modified)
                {
                    // Try to find an external module
                    // An IExtensionModuleDeclObject MUST be in a library manager object

                    // Enum whole subtree
                    itor2 = EnumSubtree(change.AffectedNode);
                }
                else
                {
                    // Action == Children, only enum the affected node
                    itor2 = Fun.Tuple<IPSNode>(change.AffectedNode);
                }

                // Enum whole subtree.
                // Only needed for IExtensionModuleDeclObjects if we are called from ILibManObject.
                if (change.Action == PSChangeAction.Removed)
                    itor3 = EnumSubtree(change.AffectedNode);

                // Search for IExtensionModuleDeclObjects
                foreach (IPSNode node in itor2)
                {
                    if (typeof(IExtensionModuleDeclObject).IsAssignableFrom(node.ObjectType))
                    {
                        // The first match is enough; the read itself is deferred to OnIdle.
                        m_bCallReadLMAfterTransaction = true;
                        return;
                    }
                }

                // Search for ILibManObjects
                foreach (IPSNode node in itor3)
                {
                    if (typeof(ILibManObject).IsAssignableFrom(node.ObjectType))
                    {
                        m_bCallReadLMAfterTransaction = true;
                        return;
                    }
                }
            }
        }

        private void OnIdle (object sender, EventArgs e)
        {
            if (m_bCallReadLMAfterTransaction)
            {
                ReadLM();
                m_bCallReadLMAfterTransaction = false;
            }
        }

        private IEnumerable<IPSNode> EnumSubtree (IPSNode nd)
        {
            // Depth-first, with each parent before its children.
            return Fun.DFS(nd, nd_ => nd_.GetNodes(), Fun.DFSOrder.ParentNodeFirst);
        }

        private static void ReadLM ()
        {
            // Skips the read when the primary project has no module instances.
            if (CmdH.HasProjectModuleInstances(Common.PrimaryProject().Handle))
            {
                Guid cmdGuid = OH.TypeGuid<ReadModuleDeclarationsCommand>();
                CmdH.ExecuteStandardCommand(cmdGuid, false);
            }
        }
    }
}
