/*
 * Opens the module dialog so the user can add a top-level module instance to the primary project.
 * If GenH.GetToplevelU for that project and the repository's module list are both empty, it first
 * runs ReadModuleDeclarationsCommand. The command is offered only when a writable module tree is
 * active and no object is selected.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer {
  [TypeGuid("{AEEC5FEB-245F-4bc9-A5A8-BCB56D19CA8C}")]
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_add_toplevel_module_instance.htm")]
  public sealed class AddToplevelModuleCommand : BaseModuleCommand {
    public AddToplevelModuleCommand() :
      base("", Strings.Cmd_AddToplevel_Name, Strings.Cmd_AddToplevel_Desc,0) {
    }
    protected override void DoExecuteBatch(string[] arguments) {
      // A batch run without a UI frame cannot show the dialog, so it throws
      // BatchInteractiveException.
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BatchCommand);

      // The read is needed only when both lists are empty, because otherwise the dialog already
      // has modules to offer.
      if (Fun.IsEmpty(GenH.GetToplevelU(Common.PrimaryProject().Handle)) && Fun.IsEmpty(ModuleRepository.Singleton.AllModules)) {
        Guid guid = OH.TypeGuid<ReadModuleDeclarationsCommand>();
        CmdH.ExecuteStandardCommand(guid, false);
      }

      // Reload runs after any read above and before the dialog opens, so the dialog sees the
      // declarations that were just read.
      ModuleDialogModel.Singleton.Reload();
      ModuleTreeFactory.ShowModuleDialog();
    }
    public override bool Enabled {
      get {
        return Common.PrimaryProject() != null && CmdH.ModuleTreeActiveAndWritable() && CmdH.GetSelObj<IObject>() == null;
      }
    }
    public override bool IsVisible(bool bContextMenu) {
      return (!bContextMenu && CommandVisibility.CommandsVisible) || (bContextMenu && CmdH.IsVisibleInContextMenu());
    }
  }
}
