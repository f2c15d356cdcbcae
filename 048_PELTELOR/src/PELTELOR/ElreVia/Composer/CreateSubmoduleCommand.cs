/*
 * Opens the module dialog to add a submodule. It is offered only when the selected slot is free,
 * has Contained ownership and sits in an active, writable module tree. Batch runs without a UI
 * frame throw.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities; 

namespace PELTELOR.ElreVia.Composer {
  [TypeGuid("{C503703D-87B9-4bc2-9135-687336C7E898}")]
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_add_submodule_instance.htm")]
  public sealed class CreateSubmoduleCommand : BaseModuleCommand {
    public CreateSubmoduleCommand() :
      base("", Strings.Cmd_AddSubmodule_Name, Strings.Cmd_AddSubmodule_Desc,0) {
    }

    protected override void DoExecuteBatch(string[] arguments) {
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BatchCommand);

      ModuleTreeFactory.ShowModuleDialog();
    }
    public override bool Enabled {
      get {
        IModuleSlotObject so = CmdH.GetSelectedSlotObject();
        if (so == null || !CmdH.ModuleTreeActiveAndWritable()) return false;

        IModuleSlotDecl sld = so.Declaration;
        // Requiring Contained ownership is what separates this command from
        // ConnectReferenceCommand, which requires Connected. A slot without a declaration is never
        // eligible.
        return sld != null && sld.Ownership == ESlotOwnership.Contained && GenH.IsSlotFree(so, sld);
      }
    }
    public override bool IsVisible(bool bContextMenu) {
      return (!bContextMenu && CommandVisibility.CommandsVisible) || (bContextMenu && CmdH.IsVisibleInContextMenu());
    }
  }
}
