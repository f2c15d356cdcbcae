/*
 * Brings every module instance of the primary project in line with its module metadata. It
 * computes a diff for each instance and asks for confirmation only when some diffs carry warnings.
 * It then commits all pending diffs as one compound undo action, behind a progress display that
 * can be aborted.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{

	/// <summary>
	/// This is the UpdateAllInstancesCommand command.
	/// </summary>
  [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_update_all_instances.htm")]
  [TypeGuid("{D7716E93-8620-433e-BCB4-E0E2C5FB9ED9}")]
	public sealed class UpdateAllInstancesCommand : BaseModuleCommand
	{
		public UpdateAllInstancesCommand()
			: base("", Strings.Cmd_UpdateAll_Name, Strings.Cmd_UpdateAll_Desc, 0, new string[] { "Composer", "UpdateAll" })
		  {}

		protected override void DoExecuteBatch(string[] arguments)
		{
			if (SystemInstances.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);


      IProject project = Common.PrimaryProject();
      // Enabled is always true, so there may be no primary project here.
      if (project == null)
        return;
      int nProj = project.Handle;

			var ci = CompileInfo.Singleton;
			var diffs = new List<ModuleDiff>();
			// Each top-level instance is expanded to its whole subtree in post order, so children
			// come before their parents.
			foreach (var inst in Fun.Join(Fun.Map(SubTreePost, GenH.GetToplevelU(nProj))))
			{
				var inso = (IModuleInstanceObject)inst;
				var mmod = inso.MetaData;
				// Instances without metadata are skipped.
				if (mmod != null)
				{
					var mdiff = UpdateModule.Diff(inso, mmod, ci);
					if (mdiff.NeedsChange())
						diffs.Add(mdiff);
				}
			}
			// When nothing needs to change, there is no prompt and no undo entry.
			if (diffs.Count == 0)
				return;
      
			// Only diffs that carry a warning are listed. Declining the prompt, whose default is
			// No, cancels every update, including the ones without warnings.
			var whitelist = new List<ModuleDiff>(Fun.Filter(HasWarning, diffs));
			if (whitelist.Count != 0)
			{
				var sb = new StringBuilder();
				foreach (var mdiff in whitelist)
				{
					sb.AppendFormat(Strings.Upd_InstanceTitle_1, GenH.GetInstancePath(mdiff.Inst));
					sb.AppendFormat("\n{0}\n", mdiff.GetWarningMessage());
				}
				var msgService = SystemInstances.Engine.MessageService;
				string message = String.Format(Strings.Upd_Changes_1, sb.ToString());
				PromptResult result = msgService.Prompt(message, PromptChoice.YesNo, PromptResult.No);
				if (result != PromptResult.Yes)
					return;
			}

			var undo = OH.GetUndoManager(nProj);
			using (new CompoundUndoAction(undo))
			{
				using (var prog = new LengthyOperation())
				{
          var cb = prog.ProgressCallback;
          cb.NextTask("Updating instances", diffs.Count, "module instance(s)");
					cb.Abortable = true;
					foreach (var mdiff in diffs)
					{
						// Abort is checked before each commit. Diffs that were already committed
						// stay within the compound undo action.
						if (cb.Aborting)
							break;
            cb.TaskProgress(GenH.GetInstancePath(mdiff.Inst).ToString());
						mdiff.Commit();
					}
				}
			}
		}







		public override bool Enabled
		{
			get { return true; }
		}


		public override bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu && CommandVisibility.CommandsVisible;
		}

    private static bool HasWarning(ModuleDiff diff)
		{
			return diff.GetWarningMessage() != "";
		}

		/// <summary>
		/// Yields mi and every instance below it, with each child before its parent.
		/// </summary>
		private static IEnumerable<IModuleInstance> SubTreePost(IModuleInstance mi)
		{
			return GenH.SubTreeDFS(mi, Fun.DFSOrder.Post);
		}
	}
}
