/*
 * Creates module slot objects under a module instance object and, from each slot's default
 * allocations, creates default module instances whose own slots are then filled recursively.
 * moduleStack holds the module paths on the current recursion path; a default module already on it
 * raises an exception, which stops endless nesting. Each level works on a copy of that list, so
 * sibling branches do not see each other's entries. Failures in creating a default module are
 * reported through the message service and are not passed on. With bFillUnambigousReferences set,
 * input reference slots can be linked to the one compatible instance in the project after the user
 * agrees.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	// General helper functions related to module instances
	internal static class MH {

		/// <summary>
		/// Creates a new Module Slot Object and adds its child objects according
		/// to the Default Allocations.
		/// </summary>
		/// <param name="idx">Index where to create the slot object</param>
		/// <returns>GUID of slot object</returns>
		public static Guid AddSlotObject (int nProj, Guid gdObjParent, IModuleSlotDecl slot, int idx,
			bool bFillUnambigousReferences) {
			// The public overload seeds the module stack with the parent instance's own module
			// path.
			IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject> (nProj, gdObjParent);
			return AddSlotObject (nProj, gdObjParent, slot, idx, Fun.Tuple (mio.ModulePath),
				bFillUnambigousReferences);
		}

		/// <summary>
		/// Creates a new Module Slot Object and adds its child objects according
		/// to the Default Allocations.
		/// </summary>
		/// <param name="idx">Index where to create the slot object</param>
		/// <returns>GUID of slot object</returns>
		static Guid AddSlotObject (int nProj, Guid gdObjParent, IModuleSlotDecl slot, int idx,
			IList<string> moduleStack, bool bFillUnambigousReferences) {
			IObjectManager om = SystemInstances.ObjectMgr;
			ModuleSlotObject slotObj = new ModuleSlotObject(slot.Id);
			// The slot object is named "Role (Id)" and is placed at idx under the parent.
			Guid gdSlotObj = om.AddObject (nProj, gdObjParent, Guid.NewGuid(),
				slotObj, slot.Role + " (" + slot.Id + ")", idx);

			ICollection<IModuleDefaultAllocation> defAllocs = slot.DefaultAllocations;
			// For a single-connection slot, only the first default allocation is used, and the
			// module is created under the slot's parent, not under the slot.
			if (defAllocs.Count > 0 && slot.MaxConnections == 1) { // with default allocs
				Fun.First (defAllocs);
				int i = idx;
				// With idx -1 the slot was appended, so i becomes the index of the last child of
				// the parent, which is the slot just added.
				if (i == -1)
					i = OH.NumChildren(nProj, gdObjParent) - 1;
				try {
					CreateDefaultModule (nProj, om, slot,
						Fun.First (defAllocs),
						gdObjParent, i, moduleStack, bFillUnambigousReferences
					);
				} catch (Exception ex) {
					SystemInstances.Engine.MessageService.Error (ex.Message);
				}
			} else if (defAllocs.Count > 0 && slot.MaxConnections != 1) { // defAllocs not empty but no automatic alloc?
				// For other slots, every default allocation is appended under the slot itself; a
				// failing one is reported, and the loop goes on with the rest.
				foreach (var i in defAllocs) {
					try {
						CreateDefaultModule (nProj, om, slot, i,
							gdSlotObj, -1, moduleStack, bFillUnambigousReferences);
					} catch (Exception ex) {
						SystemInstances.Engine.MessageService.Error (ex.Message);
					}
				}
			}

			return gdSlotObj;

		}

		static void CreateDefaultModule (int nProj, IObjectManager om, IModuleSlotDecl slot,
			IModuleDefaultAllocation defAlloc, Guid gdParent, int idx,
			IList<string> moduleStack, bool bFillUnambigousReferences) {
			
			IModule md = ModuleRepository.Singleton.Find(defAlloc.DefaultModulePath);
			// An unknown module path raises an exception that names the path and the slot role.
			if (md == null) {
				string stErr = string.Format (Strings.Utils_DefModuleNotFound_2, defAlloc.DefaultModulePath, slot.Role);
				throw new Exception (stErr);
			}
			// The case-insensitive match against the stack detects a module that would contain
			// itself through default allocations.
			if (Fun.Exists (moduleStack, st => GenH.StrEqCI(defAlloc.DefaultModulePath, st))) {
				string stErr = string.Format (Strings.Utils_InfSeqDefModules_2, defAlloc.DefaultModulePath, slot.Role);
				throw new Exception (stErr);
			}

			// new module itself
			var mio = new ModuleInstanceObject(defAlloc.DefaultModulePath, false);
			Guid gdMod = om.AddObject (nProj, gdParent, Guid.NewGuid(),
				mio, defAlloc.DefaultModuleName, idx);

			// recursively create child objects
			var moduleStackDefAlloc = new List <string> (moduleStack); // copy
			// Only the copy is extended, so the caller's stack stays unchanged for the next
			// sibling allocation.
			moduleStackDefAlloc.Add(defAlloc.DefaultModulePath);

			// Only allocations that implement IModuleDefaultAllocation2 set instance data. This
			// runs as an undoable action whose undo step does nothing.
			IModuleDefaultAllocation2 defAlloc2 = defAlloc as IModuleDefaultAllocation2;
			if (defAlloc2 != null) {
				var action = new GenericObjAction<IModuleInstanceObject>
					(nProj, gdMod,
					 (mioW => defAlloc2.SetDefaultModuleInstance(mioW)), // a kind of execute
					 (mioW => {}) // no undo
					 , "Set Default Instance Data", "Do Nothing to default Data cause default allocations always will be deleted with their parent");

				// execute it once
				IUndoManager undoMgr = om.GetUndoManager(nProj);
				undoMgr.AddAction(action);
				// The action is registered first, and Redo then runs the set step once straight
				// away.
				action.Redo();
			}

			AddSlotObjects (nProj, gdMod, moduleStackDefAlloc, bFillUnambigousReferences);

		}

		public static void AddSlotObjects (int nProj, Guid gdObj, bool bFillUnambigousReferences) {
			AddSlotObjects (nProj, gdObj, Fun.Tuple <string> (), bFillUnambigousReferences);
		}

		/// <summary>
		/// Creates the slot objects according to the module decl.
		/// </summary>
		static void AddSlotObjects (int nProj, Guid gdObj, IList<string> moduleStack,
			bool bFillUnambigousReferences) {
			IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject> (nProj, gdObj);
			// An instance without metadata gets no slot objects.
			if (mio.MetaData == null)
				return;

			var moduleStackCopy = new List <string> (moduleStack); // copy
			// The instance's own path is added so that nested default allocations cannot repeat
			// it.
			moduleStackCopy.Add (mio.ModulePath);

			bool bReferenceAmbigous = false;
			foreach (IModuleSlotDecl s in mio.MetaData.Slots) {
				Guid gdSlot = AddSlotObject(nProj, gdObj, s, -1, moduleStackCopy,
					bFillUnambigousReferences);
				// ///
				// Fill all unambigous reference sub modules for slot
				// ///
				if (bFillUnambigousReferences && s.Ownership == ESlotOwnership.ReferenceInstances &&
				    s.SlotType == ESlotType.Input) {
					// The instance is resolved again after the slot is added, and its home
					// location is computed from this fresh object.
					mio = OH.Resolve <IModuleInstanceObject> (nProj, gdObj);
					string mioHome = GenH.GetHomeLocationTL (GenH.GetToplevelInst (mio));
					if (mioHome != string.Empty) {
						IModuleSlotObject slotObj = OH.Resolve<IModuleSlotObject> (nProj, gdSlot);
						// Candidates are all instances in the project that have a home location
						// and pass ModuleH.IsCompatibleModuleInstance. The flag passed in is true
						// when the candidate's home is the POU pool or equals this instance's
						// home.
						var gcands = Fun.Filter <IModuleInstanceObject> (
							mioRef => {
								string refHome = GenH.GetHomeLocationTL (GenH.GetToplevelInst (mioRef));
								return refHome != string.Empty &&
									ModuleH.IsCompatibleModuleInstance (GenH.StrEqCI (Common.POU_POOL, refHome) || GenH.StrEqCI (mioHome, refHome), slotObj, mioRef);
							}, OH.EnumAllT <IModuleInstanceObject> (nProj)
						);
						IModuleInstanceObject cand = null;
						// cand keeps a value only for exactly one candidate: none leaves null, one
						// keeps it, and a second resets it to null and ends the loop.
						foreach (var i in gcands) {
							if (cand != null) {
								cand = null;
								break;
							}
							cand = i;
						}

						if (cand != null) {
							// bReferenceAmbigous is set only after the user answers Yes, so later
							// unique candidates in this call are linked without another prompt.
							if (bReferenceAmbigous) {
								ModuleH.AddReferenceToModule (Fun.First(gcands), slotObj,
									OH.GetStub (mio.MetaObject), mio.GetChildIndex(gdSlot));
							} else {
								PromptResult yn =
								SystemInstances.Engine.MessageService.Prompt (
									string.Format (Strings.MH_Diag_FillUnambigious_1, mio.InstanceName), 
									PromptChoice.YesNo, PromptResult.No);
								// The prompt's default answer is No, and any other answer leaves
								// the slot unlinked.
								if (yn == PromptResult.Yes) {
									ModuleH.AddReferenceToModule (cand, slotObj, OH.GetStub (mio.MetaObject),
									                              mio.GetChildIndex(gdSlot));
									bReferenceAmbigous = true;
								}
							}
						}
					}
				}
			}
		}

	}

}
