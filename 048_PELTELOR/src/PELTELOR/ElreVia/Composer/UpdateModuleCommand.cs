/*
 * Opens the module dialog for updating the selected module instance. It is enabled only when a
 * module instance is selected in an active, writable module tree. When it runs with nothing
 * selected, it does nothing.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer {
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_update_module.htm")]
  [TypeGuid("{EC0A0269-2AD0-447c-B553-8F799AEB97E6}")]
  public sealed class UpdateModuleCommand : BaseModuleCommand {
    public UpdateModuleCommand() :
      base("", Strings.Cmd_Update_Name, Strings.Cmd_Update_Desc,0) {
    }
    protected override void DoExecuteBatch(string[] arguments) {
      // Without a UI frame the dialog cannot be shown, so a batch run throws
      // BatchInteractiveException.
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BatchCommand);

      IModuleInstanceObject o = CmdH.GetSelectedModuleInstanceObject();
      // The selection is checked again here because it may have changed since Enabled was
      // evaluated.
      if (o != null)
        ModuleTreeFactory.ShowModuleDialog();
    }
    public override bool Enabled {
      get {
        IModuleInstanceObject o = CmdH.GetSelectedModuleInstanceObject();
        return CmdH.ModuleTreeActiveAndWritable() && o != null;
      }
    }
    public override bool IsVisible(bool bContextMenu) {
      return (!bContextMenu && CommandVisibility.CommandsVisible) || (bContextMenu && CmdH.IsVisibleInContextMenu());
    }
  }
}
