using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Observe, wether the commands to add libs and add instances to the primary project are visible
    /// </summary>
    public class CommandVisibility : IDisposable
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public CommandVisibility()
        {
            // Subscribed for the lifetime of this object; Dispose must remove both handlers again,
            // or the object manager keeps this instance alive.
            OH.OM.ProjectLoadFinished += OnProjectLoadFinished;
            OH.OM.ProjectClosing += OnProjectClosing;
        }
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            OH.OM.ProjectLoadFinished -= OnProjectLoadFinished;
            OH.OM.ProjectClosing -= OnProjectClosing;
        }
        /// <summary>
        /// Unhook Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // Only the primary project affects visibility; events for other projects are ignored.
            if (Common.PrimaryProject() != null && Common.PrimaryProject().Handle == e.ProjectHandle)
            {
                // unhook event handler
                IProjectStructure ps = OH.OM.GetProjectStructure(Common.PrimaryProject().Handle);
                // Remove the structure handler before the project goes away, then hide the
                // commands until another primary project finishes loading.
                ps.Changed -= OnProjectStructureChanged;
                s_bVisibility = false;
            }
        }
        /// <summary>
        /// Hook Ecent Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if (Common.PrimaryProject() != null && Common.PrimaryProject().Handle == e.ProjectHandle)
            {
                // hook event handler
                IProjectStructure ps = OH.OM.GetProjectStructure(Common.PrimaryProject().Handle);
                // Follow structure changes so visibility updates when module instances or
                // declarations are added or removed.
                ps.Changed += OnProjectStructureChanged;

                s_bVisibility = CmdsVisibleInMenu();
            }
        }

        private bool CmdsVisibleInMenu()
        {
            IProject prj = Common.PrimaryProject();
            if (prj == null)
                return false;
            else
                return CmdH.HasProjectModuleInstances(prj.Handle) || CmdH.HasProjectModuleDeclarations(prj.Handle);
        }

        private void OnProjectStructureChanged(object sender, PELTELOR.ElreVia.Core.Objects.PSChangedEventArgs e)
        {
            s_bVisibility = CmdsVisibleInMenu();
        }
        /// <summary>
        /// Is the command visible
        /// </summary>
        public static bool CommandsVisible
        {
            get{
                // The module tree being visible keeps the commands shown even when the project
                // holds no modules.
                return s_bVisibility || CmdH.ModuleTreeVisible();
            }
        }
        /// <summary>
        /// Static, so every command instance reads the same flag that the handlers of this instance
        /// write.
        /// </summary>
        private static bool s_bVisibility;
    }
}
