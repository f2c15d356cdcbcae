/*
 * Clears the Hidden flag on every hidden slot below the selected module instance, making those
 * slots visible again. The command is enabled whenever a module instance is selected in an active,
 * writable module tree, even if none of its slots is hidden. In that case execution finds nothing
 * and returns without touching the undo manager. All flag changes form one compound undo action.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer {
  [TypeGuid("{71A572D0-95B0-4bd7-8E62-98E3185BA148}")]
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_show_hidden_slots.htm")]
  public sealed class ShowOptSlotsCommand : BaseModuleCommand {
    public ShowOptSlotsCommand() :
      base("", Strings.Cmd_ShowSlot_Name, Strings.Cmd_ShowSlot_Desc,0) {
    }

    protected override void DoExecuteBatch(string[] arguments) {
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BatchCommand);

      IModuleInstanceObject o = CmdH.GetSelectedModuleInstanceObject();
      if (o == null) return;
      List<IModuleSlotObject> l      = new List<IModuleSlotObject>();
      // Slots are enumerated from the instance's stub. A slot counts as hidden when its Hidden bit
      // is set, whatever other flags it carries.
      foreach (IModuleSlotObject s in OH.EnumChildrenT<IModuleSlotObject>(OH.GetStub(o)))
        if ((s.Flags & EModuleSlotObjFlags.Hidden) != 0)
          l.Add(s);

      if (l.Count == 0) return;

      int nProj = o.MetaObject.ProjectHandle;
      IUndoManager um = OH.GetUndoManager(nProj);
      using (new CompoundUndoAction(um)) {
        foreach(IModuleSlotObject so in l){
          // Each change is applied immediately with Redo and recorded inside the compound action,
          // so one undo hides all of them again.
          IUndoableAction action = UndoAction.SetFlagAction(so.MetaObject.ProjectHandle, so.MetaObject.ObjectGuid, EModuleSlotObjFlags.Hidden, false);
          action.Redo();
          um.AddAction(action);
        }
      }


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
