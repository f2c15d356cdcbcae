/*
 * Jumps from a selected module reference to the module instance it points at, by selecting that
 * instance in the module tree. The command is offered only in the context menu of an active,
 * writable module tree.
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
	/// This is the GoToRefTarget command.
	/// </summary>
	[TypeGuid("{185C9B2F-890C-4e9d-8AA2-769C5442EE8D}")]
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_go_to_target.htm")]
	public sealed class GoToRefTarget : BaseModuleCommand
	{
    public GoToRefTarget()
      : base("", Strings.Cmd_GoToRefTarget_Name, Strings.Cmd_GoToRefTarget_Desc, 0, new String[] { })
    {
    }

		protected override void DoExecuteBatch(string[] arguments)
		{
			if (SystemInstances.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			
			// This is null unless exactly one node is selected in the active module tree and that
			// node is a reference object.
			IModuleReferenceObject mro = CmdH.GetSelectedRefObject();
			if (mro != null)
			{
				IModuleInstance mi = mro.Target;
				if (mi != null)
				{
					ModuleTreeFactory.SelectObject(mi.InstanceGuid);
				}
			}
		}

    public override bool Enabled
    {
      get
      {
        IModuleReferenceObject mro = CmdH.GetSelectedRefObject();
        // The target is checked here, so the command is greyed out for references that point at
        // nothing.
        return mro != null && CmdH.ModuleTreeActiveAndWritable() && mro.Target != null;
      }
    }

    public override bool IsVisible(bool bContextMenu)
    {
      // The command never appears outside the context menu.
      return bContextMenu && CmdH.IsVisibleInContextMenu();
    }
	}
}
