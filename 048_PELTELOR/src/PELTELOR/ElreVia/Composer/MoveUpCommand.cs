/*
 * Moves the single selected module-tree node one place up among its siblings. It also provides the
 * node lookup and re-insertion helpers that the move-down command uses. A move copies the node to
 * a stream, removes it, pastes it at the target node and selects it again, all inside one compound
 * undo action.
 */
using System;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.NavigatorControl;


namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// This is the MoveUpCommand command
	/// </summary>
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_move_up.htm")]
  [TypeGuid("{E8BAD280-939D-4bd4-98EA-54B8578E7C95}")]
	public sealed class MoveUpCommand : BaseModuleCommand
	{
		public MoveUpCommand()
			: base("", Strings.Cmd_MoveUp_Name, Strings.Cmd_MoveUp_Desc, 0, new string[] { })
		{
		}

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
			// The first child has no sibling above it.
			if (idx == 0)
				return;
			// Example: for idx 3 the target is the sibling at index 2.
			var ndTarget =  GetChildByIndex(nd.Parent, idx - 1);
			MoveNode(navi, nd, ndTarget);
		}

    public override bool Enabled
    {
      get
      {
        var obj = CmdH.GetSelObj<IObject>();
        if ((obj != null) && (OH.HasObjType<IModuleInstanceObject>(obj) || OH.HasObjType<IModuleReferenceObject>(obj)))
        {
          if(OH.HasParent(obj) && OH.HasObjType<IModuleSlotObject>(OH.GetParent(obj)))
          {
              var slotObj = OH.Resolve<IModuleSlotObject>(OH.GetParent(obj));
              // The command is disabled only for the slot's first sub-object.
              return !(slotObj.GetChildIndex(obj.MetaObject.ObjectGuid)==0);
          }
        }
        return false;
      }
    }

		
		public override bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu && CommandVisibility.CommandsVisible || bContextMenu && CmdH.IsVisibleInContextMenu();
		}

    /// <summary>
    /// Scans nd's children for the one whose Index equals idx.
    /// </summary>
    public static ISVNode GetChildByIndex(ISVNode nd, int idx)
    {
      return Fun.Find(ndChild => ndChild.Index == idx, nd.Children);
    }

    /// <summary>
    /// Re-insert a tree node at a different place.
    /// </summary>
    public static void MoveNode(INavigatorControl navi, ISVNode nd, ISVNode ndTarget)
    {
      var undo = OH.GetUndoManager(navi.ProjectHandle);
      using (new CompoundUndoAction(undo))
      {
        var sel = new[]{nd};
        var structuredView = CmdH.GetStructuredView(navi);
        // The node is serialized before it is removed, so it can be pasted back after it has left
        // the tree.
        Stream s = new MemoryStream();
        structuredView.CopyToStream(sel, s, true);
        // Rewinds the stream so the paste reads from the start of what was just written.
        s.Seek(0, SeekOrigin.Begin);
        structuredView.Remove(sel);
        structuredView.PasteFromStream(ndTarget, s, null, null);
        // The node is looked up again by its object GUID in the structured view, and that pasted
        // node is what gets selected.
        var ndMove = structuredView.GetNode(nd.ObjectGuid);
        navi.SelectedSVNodes = new ISVNode[] { ndMove };
      }
    }
	}
}
