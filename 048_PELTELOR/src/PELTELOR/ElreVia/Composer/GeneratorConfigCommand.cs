/*
 * Lets the user edit the primary project's generator pipeline in a dialog and then stores the
 * result. The dialog works on a clone of the pipeline. The stored pipeline is only replaced when
 * the dialog closes with OK and a writable view of the generator data can be resolved; otherwise
 * it stays unchanged.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// This is the GeneratorConfigCommand command.
	/// </summary>
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_generator_configuration.htm")]
  [TypeGuid("{DD6B0770-EADF-4a04-BE59-E7FBBE928DA8}")]
	public sealed class GeneratorConfigCommand : BaseModuleCommand
	{
    public GeneratorConfigCommand()
      : base("", Strings.Cmd_GeneratorConfig_Name, Strings.Cmd_GeneratorConfig_Desc, 0, new string[] { "Composer", "GeneratorConfig" })
    {
    }

		protected override void DoExecuteBatch(string[] arguments)
		{
			// The command shows a modal dialog, so it needs a frame. In a batch run without one it
			// throws instead.
			if (SystemInstances.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			
      // The project
      IProject project = Common.PrimaryProject();
      if (project != null)
      {
        var nProj = project.Handle;

        IGeneratorData gd = GenerateCommand.GetGeneratorData(nProj);
        IGeneratorPipeline pipeCopy = (IGeneratorPipeline)gd.GeneratorPipeline.Clone();
        using (GeneratorConfig gencfg = new GeneratorConfig(pipeCopy))
        {
          if (gencfg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          {
            // When no writable generator data resolves, the edited copy is dropped without any
            // notice.
            IGeneratorData writable = OH.ResolveW<IGeneratorData>(gd);
            if (writable != null)
            {
              using (new CommitWrapper(writable))
                writable.GeneratorPipeline = pipeCopy;
            }
          }
        }
      }
		}

    public override bool Enabled
    {
      get
      {
        // This checks only that a project exists. DoExecuteBatch repeats the null check before it
        // uses the project.
        return Common.PrimaryProject() != null;
      }
    }

		
		public override bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu && CommandVisibility.CommandsVisible;
		}
		
	}
}
