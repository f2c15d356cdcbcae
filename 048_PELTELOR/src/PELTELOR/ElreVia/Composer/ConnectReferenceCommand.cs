/*
 * Opens the module dialog for connecting a module reference. It is enabled when either a slot or a
 * reference inside a slot is selected and that slot's declaration has Connected ownership. A
 * selected reference is judged by its parent slot and needs nothing more. A bare slot must also
 * still be free.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer {
  [TypeGuid("{88DA4A12-AE27-4a2c-A89A-9884427899FC}")]
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_reference_module_instance.htm")]
  public sealed class ConnectReferenceCommand : BaseModuleCommand {
    public ConnectReferenceCommand() :
      base("", Strings.Cmd_Reference_Name, Strings.Cmd_Reference_Desc, 0) {
    }

    protected override void DoExecuteBatch(string[] arguments) {
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BatchCommand);

      ModuleTreeFactory.ShowModuleDialog();
    }
    public override bool Enabled {
      get {
        IModuleSlotObject so = CmdH.GetSelectedSlotObject();
        IModuleReferenceObject ro = CmdH.GetSelectedRefObject();
        // && binds tighter than ||, so this reads as "neither a slot nor a reference is selected,
        // or the tree is not writable".
        if (so == null && ro == null ||
          !CmdH.ModuleTreeActiveAndWritable()) return false;
        // A selected reference takes precedence over a selected slot. Its parent slot supplies the
        // declaration checked below, so so is never null after this line.
        so = ro != null ? ro.ParentSlotObject : so;

        IModuleSlotDecl slotDecl = so.Declaration;
        return slotDecl != null && slotDecl.Ownership == ESlotOwnership.Connected &&
          (ro != null || GenH.IsSlotFree(so, slotDecl));
      }
    }
    public override bool IsVisible(bool bContextMenu) {
      return (!bContextMenu && CommandVisibility.CommandsVisible) || (bContextMenu && CmdH.IsVisibleInContextMenu());
    }
  }
}
