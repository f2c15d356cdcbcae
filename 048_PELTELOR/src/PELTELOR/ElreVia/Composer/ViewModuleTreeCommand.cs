/*
 * Opens the module tree view through the frame and makes it the active view. It is always enabled,
 * appears only outside context menus, and is reachable in batch as "view modules".
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Composer {
  [AssociatedOnlineHelpTopic("core.DefaultNavigators.View.chm::/module_view.htm")]
  [TypeGuid("{5A8291AA-370E-4dfb-8253-52C5A5AD5C65}")]
  public sealed class ViewModuleTreeCommand : BaseModuleCommand {
    public ViewModuleTreeCommand() :
      base("ModuleTree.ico", Strings.Cmd_Modules_Name, Strings.Cmd_Modules_Desc, 0, BATCH_COMMAND) {
    }

    public override bool IsVisible(bool bContextMenu) {
      return !bContextMenu;
    }
    public override bool Enabled {
      get { return true; }
    }

    protected override void DoExecuteBatch(string[] arguments) {
      if (SystemInstances.Engine.Frame == null)
        throw new BatchInteractiveException(BatchCommand);

      // When OpenView returns null, the active view is left as it was.
      IView viewModules = SystemInstances.Engine.Frame.OpenView(FactoryGuid, null);
      if (viewModules != null) {
        SystemInstances.Engine.Frame.ActiveView = viewModules;
      }
    }
    private static readonly string[] BATCH_COMMAND = new string[] { "view", "modules" };
    /// <summary>
    /// The module tree factory's guid, which OpenView uses to create the view.
    /// </summary>
    static public Guid FactoryGuid {
      get { return ModuleTreeFactory.TheGuid; }
    }
  }
}
