/*
 * Moves the single selected module instance or reference one place down among its siblings in the
 * module tree. The actual re-insertion is done by MoveUpCommand's node lookup and MoveNode
 * helpers.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{

	/// <summary>
	/// This is the MoveDownCommand command.
	/// </summary>
	[TypeGuid("{09B29D04-49F8-4e81-B74D-EDBAF9249105}")]
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_move_down.htm")]
	public sealed class MoveDownCommand : BaseModuleCommand
	{
		public MoveDownCommand() 
			: base("", Strings.Cmd_MoveDown_Name, Strings.Cmd_MoveDown_Desc, 0, new string[] {})
		{ }
		
		protected override void DoExecuteBatch(string[] arguments)
		{
			if (SystemInstances.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			
			var navi = CmdH.ModuleTreeIfActiveView();
			if (navi == null || navi.SelectedSVNodes.Length != 1)
				return;
			var nd = navi.SelectedSVNodes[0];
			if (nd.Parent == null)
				return;
			var idx = nd.Index;
      // The last child cannot move any further down.
      if (idx == nd.Parent.ChildCount - 1)
        return;
			// The node is re-inserted relative to the sibling two places below it. When the node
			// is second to last there is no such sibling, so the parent becomes the target.
			// Example: with 4 children, index 1 targets the child at index 3, and index 2 targets
			// the parent.
			var ndTarget = nd.Parent;
      if(idx != nd.Parent.ChildCount-2)
			  ndTarget = MoveUpCommand.GetChildByIndex(nd.Parent, idx + 2);
      MoveUpCommand.MoveNode(navi, nd, ndTarget);
		}

    public override bool Enabled
    {
      get
      {
        var obj = CmdH.GetSelObj<IObject>();
        if ((obj != null) && (OH.HasObjType<IModuleInstanceObject>(obj) || OH.HasObjType<IModuleReferenceObject>(obj) ))
        {
          if(OH.HasParent(obj) && OH.HasObjType<IModuleSlotObject>(OH.GetParent(obj)))
          {
              var slotObj = OH.Resolve<IModuleSlotObject>(OH.GetParent(obj));
              var count = slotObj.MetaObject.SubObjectGuids.Length;
              // The command is disabled for the last of the slot's sub-objects, e.g. index 2 of 3.
              return !(slotObj.GetChildIndex(obj.MetaObject.ObjectGuid)==(count-1));
          }
        }
        return false;
      }
    }

		
		public override bool IsVisible(bool bContextMenu)
		{
			// && binds before ||. The command shows in the main menu when commands are visible,
			// and in the context menu when the module tree is active and writable.
			return !bContextMenu && CommandVisibility.CommandsVisible || bContextMenu && CmdH.IsVisibleInContextMenu();
		}
		
	}
}
