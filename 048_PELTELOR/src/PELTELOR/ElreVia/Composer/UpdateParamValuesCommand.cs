/*
 * Menu command that walks every module instance of the primary project in pre-order. For each
 * instance whose module path the repository resolves, it has the instance object update its stored
 * parameter values from that module. All updates form one compound undo step with an abortable
 * progress display. ToIECLiteral is a separate helper that renders a value as an IEC literal of a
 * given type, returning null where it cannot.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Utilities;
using Fun = PELTELOR.ElreVia.Utilities.Fun;


namespace PELTELOR.ElreVia.Composer
{
	#region UpdateParamValuesCommand
	/// <summary>
	/// Command for updating the stored parameter values of all instances in the project.
	/// </summary>
	[TypeGuid("{10B43783-54E9-4469-9ABF-414D4D635118}")]
	public sealed class UpdateParamValuesCommand: BaseModuleCommand
	{
		// --- construction
		/// <summary>Creates new command.</summary>
		public UpdateParamValuesCommand(): base("", "Update Parameter Values (COMPATIBILITY)", "Update Parameter Values (COMPATIBILITY)", 0, new string[0])
		{
		}
		/// <summary>Implements IsVisible.</summary>
		public override bool IsVisible(bool bContextMenu) {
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
			if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame == null) {
				throw new BatchInteractiveException(BatchCommand);
			}
			IModuleRepository mrep = ModuleRepository.Singleton;
			int nProj = Common.PrimaryProject().Handle;
			IUndoManager undomgr = OH.GetUndoManager(nProj);
			using (new CompoundUndoAction(undomgr)) {
				using (LengthyOperation lop = new LengthyOperation()) {
					IProgressCallback prgc = lop.ProgressCallback;
					prgc.NextTask("Updating parameter values", -1, "module instance(s)");
					prgc.Abortable = true;
					foreach (IModuleInstance mi1 in Fun.Join(Fun.Map(SubTree, GenH.GetToplevelU(nProj)))) {
						if (prgc.Aborting) {
							break;
						}
						// Instances whose module path is not found are skipped with no progress
						// entry and no undo action.
						IModule md1 = mrep.Find(mi1.ModulePath);
						if (md1 != null) {
							prgc.TaskProgress(GenH.GetInstancePath(mi1).ToString());
							IUndoableAction act = ActionUpdateParamValues(nProj, mi1.InstanceGuid, md1);
							act.Redo();
							undomgr.AddAction(act);
						}
					}
				}
			}
		}
		private static IUndoableAction ActionUpdateParamValues(int nProj, Guid gdObj, IModule md) {
			// The first delegate updates the instance object from the module; the second, for
			// undo, is empty.
			return new GenericObjAction<ModuleInstanceObject>(nProj,
															  gdObj,
															  (ModuleInstanceObject mio) => mio.UpdateParamValues(md),
															  (ModuleInstanceObject mio) => {},
															  "Updating parameter values to new format",
															  String.Empty);
		}
		private static IEnumerable<IModuleInstance> SubTree(IModuleInstance mi) {
			return GenH.SubTreeDFS(mi, Fun.DFSOrder.Pre);
		}
		/// <summary>Returns value as IEC literal of type stType, or null if it cannot be represented.</summary>
		public static String ToIECLiteral(ICompileInfo ci, IDecl dclCalling, Object value, String stType) {
			// A null value or type throws; dclCalling is needed only for non-primitive types,
			// because enum constants are looked up relative to it.
			if (value == null || stType == null) {
				throw new ArgumentNullException("value or stType");
			}
			// Primitive types are handed to CompileInfo; a non-primitive type yields a literal
			// only when stType is an enum and value is a string naming one of its constants.
			if (ci.IsPrimitiveType(stType)) {
				return CompileInfo.PrimitiveToIECLiteral(value, stType);
			} else {
				if (dclCalling == null) {
					throw new ArgumentNullException("dclCalling");
				}
				if (ci.IsEnumType(dclCalling, stType) && value is String) {
					IEnumerable<String> stEnumConstants = CompileInfo.Singleton.EnumConstants(dclCalling, stType);
					if (Fun.Exists(stEnumConstants, (String st) => GenH.StrEqCI(st, (String)value))) {
						// Example: for an enum with constants RED and GREEN, the string "GREEN" is
						// returned unchanged, while "BLUE" or a non-string value gives null.
						return (String)value;
					} else {
						return null;
					}
				} else {
					return null;
				}
			}
		}
	}
	#endregion
}
