using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Update Module
	/// "Poor mans real update"
	/// This class provides an update mechanism for Modules / Module instances.
	/// </summary>
	internal static class UpdateModule
	{

		/// <summary>
		/// True only when Diff reports nothing to change; it runs every check and does not stop at
		/// the first difference.
		/// </summary>
		public static bool IsInstanceUpToDate (IModuleInstanceObject mio, IModule md, ICompileInfo ci) {

			var diff = Diff (mio, md, ci);
			return ! diff.NeedsChange();

		}

		/// <summary>
		/// Builds the full difference between the instance and the new module. Each check writes
		/// into the same ModuleDiff, and the slot check records orphaned instances and references
		/// as well as slot changes.
		/// </summary>
		public static ModuleDiff Diff (IModuleInstanceObject mio, IModule mdNew, ICompileInfo ci) {

			var diff = new ModuleDiff(mio, mdNew);
			CheckIoUpdate(diff);
			CheckParamUpdate(ci, diff);
			CheckSlotUpdate(diff);
			CheckToplevelInfo(diff);
			CheckInstanceData(ci, diff);

			return diff;

		}

		/// <summary>
		/// Does the update
		/// </summary>
		/// <param name="mio">Instance to update</param>
		/// <param name="mdNew">Metadata towards which to update</param>
		public static void Do (IModuleInstanceObject mio, IModule mdNew, ICompileInfo ci) {

			// The diff is recomputed here, so the user confirms exactly what Commit will apply.
			var diff = Diff(mio, mdNew, ci);

			// get messages describing what happens when we commit, ask
			// the user whether that's ok, and cancel if it isn't
			string msgs = diff.GetWarningMessage();
			// An empty warning means the change is silent, and Commit runs without a prompt.
			if (msgs != "") {
				var uiServ = SystemInstances.Engine.MessageService;
				// No is the default, so dismissing the prompt leaves the instance unchanged.
				var r = uiServ.Prompt (string.Format (Strings.Upd_Changes_1, msgs), PromptChoice.YesNo, PromptResult.No);
				if (r != PromptResult.Yes)
					return ;
			}

			int nProj = diff.Inst.MetaObject.ProjectHandle;
			var undoMgr = OH.GetUndoManager(nProj);
			// Everything Commit does is grouped into one undo step for the instance's project.
			using (new CompoundUndoAction(undoMgr))
				diff.Commit();


		}

		private static void CheckIoUpdate (ModuleDiff diff) {
			var ioDiffs = new List<Pair<IIoMapping, IModuleIoDecl>>();
			var ioMissing = new List<IModuleIoDecl>();
			// Matches mappings to IO declarations by id, ignoring case. Mappings whose DeclId has
			// no declaration go to invalidIOMappings.
			Fun.Diff (
				diff.Inst.IoMapping, diff.NewMetaData.Ios,
				iio => iio.DeclId, iod => iod.Id, CmpStr,
				ioMissing, diff.invalidIOMappings,
				ioDiffs
			);

		}

		private static void CheckParamUpdate (ICompileInfo ci, ModuleDiff diff) {

			var paramDiffs = new List<Pair<IParamValue, IModuleParamDecl>>();
			var paramMissing = new List<IModuleParamDecl>();
			// Parameter values whose DeclId no longer has a declaration go to invalidParamValues.
			// The match ignores case.
			Fun.Diff (
				diff.Inst.ParameterValues, diff.NewMetaData.Params,
				pv => pv.DeclId, pd => pd.Id, CmpStr,
				paramMissing, diff.invalidParamValues,
				paramDiffs
			);
		}

		private static void CheckSlotUpdate (ModuleDiff diff) {

			var slotDiffs = new List<Pair<IModuleSlotObject, IModuleSlotDecl>>();
			// The special orphan slot is left out, so it never counts as a slot that has
			// disappeared.
			var slotObjs = ListH.Create( // slot objects of module instance in order
				Fun.Filter(
					Fun.Not<IModuleSlotObject>(ModuleDiff.IsSpecialOrphanSlotI),
					OH.EnumChildrenOrderedT<IModuleSlotObject>(OH.GetStub(diff.Inst))
				)
			);
			var slotDecls = ListH.Create(diff.NewMetaData.Slots); // slot decls in new module md in order
			var slotObjMissing = new List<IModuleSlotObject>();
			// missingSlots gets declarations with no slot object. slotObjMissing gets slot objects
			// whose SlotId is no longer declared.
			Fun.Diff (
				slotObjs, slotDecls,
				mos => mos.SlotId, sd => sd.Id, CmpStr,
				diff.missingSlots, slotObjMissing,
				slotDiffs
			);
			diff.invalidSlots.AddRange (
				Fun.Map (OH.GetStub, slotObjMissing) // slot objects that are in instance md, but not anymore in new md
			);

			// get connected objects which will become orphans
			foreach (var i in slotDiffs) { // in slots that still exist
				var slotObj = i.first;
				var slotDecl = i.second;
				foreach (var conObj in OH.ConnectedObjs(slotObj)) {
					// A slot that still exists can orphan its connections when its ownership
					// changes. An instance becomes an orphan when the slot now takes references,
					// and a reference becomes an orphan when the slot now owns a child instance.
					if (OH.HasObjType <IModuleInstanceObject> (conObj) && slotDecl.Ownership == ESlotOwnership.ReferenceInstances)
						diff.orphanedInstances.Add(conObj);
					else if (OH.HasObjType <IModuleReferenceObject> (conObj) && slotDecl.Ownership == ESlotOwnership.ChildInstance)
						diff.orphanedReferences.Add(conObj);

				}
			}
			// A slot that is no longer declared orphans every instance and reference connected to
			// it.
			foreach (var s in slotObjMissing) { // in slots that are missing
				foreach (var conObj in OH.ConnectedObjs(s)) {
					if (OH.HasObjType <IModuleInstanceObject> (conObj))
						diff.orphanedInstances.Add(conObj);
					else if (OH.HasObjType <IModuleReferenceObject> (conObj))
						diff.orphanedReferences.Add(conObj);

				}
			}

			// Order is compared position by position only when both sides hold the same ids.
			// Example: instance slots [A, B] against declarations [B, A] gives OrderChanged. Any
			// added or removed slot also counts as OrderChanged.
			if (diff.missingSlots.Count == 0 && diff.invalidSlots.Count == 0) {
				diff.slotOrderDiff = ESlotOrderDiff.None;
				int nOld = slotObjs.Count;
				for (int i = 0 ; i != nOld && diff.slotOrderDiff == ESlotOrderDiff.None; i++) {
					if (! GenH.StrEqCI(slotObjs[i].SlotId, slotDecls[i].Id))
						diff.slotOrderDiff = ESlotOrderDiff.OrderChanged;
				}
			} else {
				diff.slotOrderDiff = ESlotOrderDiff.OrderChanged;
			}

		}

		private static void CheckToplevelInfo (ModuleDiff diff) {
			// Toplevel Info
			IModuleInstanceObject mio = diff.Inst;
			IModule md = diff.NewMetaData;
			var mpInfo = mio.ToplevelInfo;
			var mdInfo = md.ToplevelInfo;
			// If both sides have no top-level info, nothing is recorded and the task check is
			// skipped.
			if (mpInfo == null && mdInfo != null) diff.tlInfoDiff = ETLInfoDiff.TLMissing;
			else if (mpInfo != null && mdInfo == null) diff.tlInfoDiff = ETLInfoDiff.TLInvalid;
			if (mpInfo == null || mdInfo == null)
				return;

			// A task counts as invalid when the instance has a task name for it but the new module
			// has no info for that standard task.
			foreach (EStandardTask eTask in GenH.StandardTasks) {
				// TL Info task config
				if (mpInfo.GetTaskName(eTask) != "" && mdInfo.GetStandardTaskinfo(eTask) == null)
					diff.invalidTasks.Add (eTask);
			}
		}

		private static void CheckInstanceData (ICompileInfo ci, ModuleDiff diff) {
			// Instance Data
			foreach (var id in diff.Inst.EnumInstanceData())
				diff.instanceDataDiffs.Add(id.Diff(ci, diff.NewMetaData));
		}

		/// <summary>
		/// Ids are compared case-insensitively throughout the diff.
		/// </summary>
		private static int CmpStr (string stA, string stB) {
			return GenH.StrCmpCI (stA, stB);
		}
	}

}
