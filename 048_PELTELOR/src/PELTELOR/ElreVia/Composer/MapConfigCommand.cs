/*
 * Opens the modeless channel mapping dialog for the primary project from the main menu.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// This is the MapConfigCommand command.
	/// </summary>
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_map_channels_for_IOconfig.htm")]
  [TypeGuid("{BD2B5BD3-D4A7-4106-8048-B1080BF254F2}")]
	public sealed class MapConfigCommand : BaseModuleCommand
	{
    public MapConfigCommand()
      : base("Cmd_MapIos.ico", Strings.Cmd_MapIoChannels_Name, Strings.Cmd_MapIoChannels_Desc, 0, new string[] { })
    { 
		}


		protected override void DoExecuteBatch(string[] arguments)
		{
			// There is nothing to show the dialog on without a frame, so batch runs throw.
			if (SystemInstances.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

      IProject project = Common.PrimaryProject();
      if (project != null)
      {
        // Open editors are saved first, so their unsaved content is written before the mapping
        // dialog opens.
        CmdH.SaveAllOpenEditors();
        int nProj = project.Handle;
        // When MappingDialog reports a visible instance, no second one is created.
        if (!MappingDialog.OneInstanceVisible)
        {
          MappingDialog form = new MappingDialog();
          // Show with the frame form as owner returns at once, which leaves the dialog modeless.
          form.Show(SystemInstances.FrameForm);
        }
      }
		}

    public override bool Enabled
    {
      get
      {
        return Common.PrimaryProject() != null;
      }
    }    

		public override bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu && CommandVisibility.CommandsVisible;
		}		
	}
}
