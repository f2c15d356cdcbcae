/*
 * Sets the Hidden flag on every selected module slot. The command is offered only when the
 * selection is non-empty, the module tree is active and writable, and every selected slot is an
 * empty optional slot. All flag changes go into one compound undo action, so a single undo shows
 * all the slots again.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer {
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_hide_empty_optional_slots.htm")]
  [TypeGuid("{B54E8177-8D3D-4b20-AC21-DD29F8D7C016}")]
  public sealed class HideOptSlotCommand : BaseModuleCommand {
    public HideOptSlotCommand() :
      base("", Strings.Cmd_HideSlot_Name, Strings.Cmd_HideSlot_Desc,0) {
    }

    protected override void DoExecuteBatch(string[] arguments) {
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BatchCommand);

      var objsSel = CmdH.GetSelObjs<IModuleSlotObject>();
      if (Fun.IsEmpty(objsSel)) return;
      // The undo manager comes from the first selected slot's project, although each action below
      // uses its own slot's project handle.
      int nProj = Fun.First(objsSel).MetaObject.ProjectHandle;

      IUndoManager um = OH.GetUndoManager(nProj);
      using (new CompoundUndoAction(um)) {
        foreach (IModuleSlotObject so in objsSel) {
          IUndoableAction action = UndoAction.SetFlagAction(so.MetaObject.ProjectHandle, so.MetaObject.ObjectGuid, EModuleSlotObjFlags.Hidden, true);
          // Each flag change is applied with Redo before it is recorded, so it takes effect at
          // once and still becomes part of the compound action.
          action.Redo();
          um.AddAction(action);
        }
      }
    }
    public override bool Enabled {
      get {
        var objsSel = CmdH.GetSelObjs<IModuleSlotObject>();
        return CmdH.ModuleTreeActiveAndWritable() && !Fun.IsEmpty(objsSel) &&
          Fun.ForAll(objsSel, CmdH.IsEmptyOptSlot);
      }
    }
    public override bool IsVisible(bool bContextMenu) {
      return (!bContextMenu && CommandVisibility.CommandsVisible) || (bContextMenu && CmdH.IsVisibleInContextMenu());
    }
  }
}
