/*
 * Menu command that visits every module instance of the primary project and requalifies paths that
 * the repository cannot resolve as given. When such a path has a single component and exactly one
 * known module carries that name, it is replaced by that module's qualified path. All changes form
 * one compound undo step under an abortable progress display.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Utilities;
using Fun = PELTELOR.ElreVia.Utilities.Fun;

namespace PELTELOR.ElreVia.Composer
{
	#region UpdateInstancePathsCommand
	/// <summary>
	/// Command for qualifying the unqualified module paths of the instances in the project
	/// whose module is found by its name only.
	/// </summary>
	[TypeGuid("{EB18B470-C6E7-46d3-A44D-E076154C91A8}")]
	public sealed class UpdateInstancePathsCommand: BaseModuleCommand
	{
		/// <summary>Creates new command.</summary>
		public UpdateInstancePathsCommand(): base("", "Update Instance Paths (COMPATIBILITY)", "Update Instance Paths (COMPATIBILITY)", 0, new string[0])
		{
		}
		/// <summary>Implements IsVisible.</summary>
		public override bool IsVisible(bool bContextMenu) {
			// Offered only in the main menu, never in context menus.
			return !bContextMenu && CmdH.CmdsVisibleInMenu();
		}
		/// <summary>Implements Enabled.</summary>
		public override bool Enabled {
			get {
				return Common.PrimaryProject() != null && Common.IsProjectLoaded(Common.PrimaryProject()) && Common.AreLibsLoaded();
			}
		}
		/// <summary>Implements DoExecuteBatch.</summary>
		protected override void DoExecuteBatch(string[] arguments) {
			// Without the interactive frame, as in batch runs, it refuses to run.
			if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame == null) {
				throw new BatchInteractiveException(BatchCommand);
			}
			IModuleRepository mrep = ModuleRepository.Singleton;
			int nProj = Common.PrimaryProject().Handle;
			IUndoManager undomgr = OH.GetUndoManager(nProj);
			using (new CompoundUndoAction(undomgr)) {
				using (LengthyOperation lop = new LengthyOperation()) {
					IProgressCallback prgc = lop.ProgressCallback;
					prgc.NextTask("Updating instance paths", -1, "module instance(s)");
					prgc.Abortable = true;
					// Each top-level instance's subtree is walked in pre-order and the results are
					// flattened, so nested instances are visited after their parent.
					foreach (IModuleInstance mi1 in Fun.Join(Fun.Map(SubTree, GenH.GetToplevelU(nProj)))) {
						if (prgc.Aborting) {
							break;
						}
						DPath pathInstEx = new DPath(mi1.ModulePath);
						IEnumerable<IModule> prestrictHasModuleName = Fun.Filter(HasModuleName(pathInstEx[pathInstEx.NumComponents - 1]), mrep.AllModules);
						// Example: path Pump is not found as given and exactly one module is named
						// Pump, so it is qualified; with two such modules, or with a path of
						// several components, it is left unchanged.
						if (pathInstEx.NumComponents == 1 && mrep.Find(mi1.ModulePath) == null && Fun.Count(prestrictHasModuleName) == 1) {
							prgc.TaskProgress(GenH.GetInstancePath(mi1).ToString());
							IModule md1 = Fun.First(prestrictHasModuleName);
							String stInstPath = GenH.GetQualifiedModulePath(nProj, md1);
							IUndoableAction act = UndoAction.ChangeModulePathAction(nProj, mi1.InstanceGuid, mi1.ModulePath, stInstPath);
							// Redo applies the change now; registering it afterwards lets undo
							// revert it.
							act.Redo();
							undomgr.AddAction(act);
						}
					}
				}
			}
		}
		private static IEnumerable<IModuleInstance> SubTree(IModuleInstance mi) {
			return GenH.SubTreeDFS(mi, Fun.DFSOrder.Pre);
		}
		private static Fun1<IModule, Boolean> HasModuleName(String stModuleName) {
			return (IModule md) => GenH.StrEqCI(stModuleName, md.ModuleName);
		}
	}
	#endregion
}
