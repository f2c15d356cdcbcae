using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Command for adding managed library and generating application composer libs
    /// </summary>
    [TypeGuid("{D1479A9D-BA1C-4F99-AE10-924504B5D862}")]
    public class CmdAddModuleLibrary : BaseModuleCommand
    {
        /// <summary>
        /// ID of the command that adds a managed library.
        /// </summary>
        public static readonly Guid CMD_ADD_MANAGED_LIB = new Guid("{4F2952DF-747F-4c91-9F8D-46F87680FAA2}");
        /// <summary>
        /// Ctor
        /// </summary>
        public CmdAddModuleLibrary()
            : base("AddModuleLib.ico", Strings.Cmd_AddModLib_Name, Strings.Cmd_AddModLib_Desc, 0)
        {
        }
        /// <summary>
        /// Wether the command is visible on the Menu-Bar
        /// </summary>
        /// <param name="bContextMenu"></param>
        /// <returns></returns>
        public override bool IsVisible(bool bContextMenu)
        {
            // Same visibility rule as the other composer menu commands: main menu only, and only
            // while CommandVisibility allows it.
            return !bContextMenu && CommandVisibility.CommandsVisible;
        }
      /// <summary>
      /// Wether the command is enabled 
      /// </summary>
        public override bool Enabled
        {
            get
            {
                // Adding a module library needs a loaded primary project with libraries loaded and
                // no online connection.
                return Common.IsProjectLoaded(Common.PrimaryProject())
                       && Common.AreLibsLoaded()
                       && !Common.IsOnline();
            }
        }

        /// <summary>
        /// Runs the batch command
        /// </summary>
        /// <param name="arguments"></param>
        protected override void DoExecuteBatch(string[] arguments)
        {
            // The form is bound to the primary project handle taken at this moment; the Enabled
            // check makes sure such a project is loaded.
            int projectHandle = Common.PrimaryProject().Handle;
            AddModuleLibForm form = new AddModuleLibForm(projectHandle);
            // Opened modeless with the main frame as owner, so this command returns before the
            // user has finished with the form.
            form.Show((IWin32Window)SystemInstances.FrameForm);

        }
    }
}
