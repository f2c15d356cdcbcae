/*
 * Moves module instances and slots from a stored child-order list to per-child index properties.
 * For each instance or slot in the primary project, every listed child that still exists and has
 * no ChildIndexProperty gets one holding its list position, then the list is cleared. Each change
 * is an undoable action that is applied with Redo and then recorded inside one compound undo
 * action, so a single undo reverts the whole run. The module tree is refilled afterwards.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer.Dialogs;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	#region RecoverChildOrderCommand.cs

	/// <summary>
	/// Command that rebuilds the child order (for downward compatibility).
	/// </summary>
	[TypeGuid("{E64FEC86-AB9C-478e-9994-4BA8145EE129}")]
	public sealed class RecoverChildOrderCommand : BaseModuleCommand {

		#region [ctor]

		public RecoverChildOrderCommand() : base("", "Recover child order (COMPATIBILITY)", "Recover child order (COMPATIBILITY)", 0, new string[0]) { }

		#endregion

		#region DefaultBaseModuleCommand Members

		public override bool IsVisible(bool bContextMenu) {
			// CmdH.CmdsVisibleInMenu: Hack in case this Command is not initialized by the FirstProject-Command.
			return !bContextMenu && CmdH.CmdsVisibleInMenu();
		}

		/// <summary>
		/// Requires a primary project that is loaded, with its libraries loaded.
		/// </summary>
		public override bool Enabled {
			get { return Common.PrimaryProject() != null && Common.IsProjectLoaded(Common.PrimaryProject()) && Common.AreLibsLoaded(); }
		}

		protected override void DoExecuteBatch(string[] arguments) {
			// Needs an interactive frame, because it runs as a lengthy operation with progress.
			if (SystemInstances.Engine.Frame == null) throw new BatchInteractiveException(BatchCommand);
			ModuleRepository repo = ModuleRepository.Singleton;
			int nProj = Common.PrimaryProject().Handle;

			IUndoManager mgr = OH.GetUndoManager(nProj);
			using (new CompoundUndoAction(mgr)) {
				using (LengthyOperation lnop = new LengthyOperation()) {
					IProgressCallback cb = lnop.ProgressCallback;
					cb.NextTask("Recovering child order", -1, "object(s)");
					// Abort is checked before each object, so objects already converted stay
					// converted and remain inside the compound undo.
					cb.Abortable = true;

					foreach (IMetaObjectStub mos in Fun.Filter(IsOurObj, OH.EnumAll(nProj))) {
						if (cb.Aborting) break;
						cb.TaskProgress(mos.Name);

						IObject obj = OH.Resolve<IObject>(mos);
						ModuleInstanceObject inst = obj as ModuleInstanceObject;
						ModuleSlotObject slot = obj as ModuleSlotObject;
						// The IsOurObj filter leaves only instances and slots, so a non-instance
						// is treated as a slot.
						ArrayList childOrder = inst != null ? inst._ChildOrder : slot._ChildOrder;

						// A null list gives zero iterations and, below, no clear action.
						int nCntChOrd = (childOrder == null) ? 0 : childOrder.Count;
						for (int i = 0; i != nCntChOrd; i++) {
							Guid objChildId = (Guid)childOrder[i];
							// Missing children are skipped but still use up their position: order
							// [A, deleted B, C] gives A index 0 and C index 2.
							if (OH.Exists(nProj, objChildId)) {
								IMetaObjectStub mosChild = OH.GetStub(nProj, objChildId);
								// An existing index is never overwritten, so rerunning the command
								// leaves earlier results intact.
								if (!ChildIndexProperty.Has(mosChild)) {
									IUndoableAction act = ActionSetChildIndex(mosChild, new Rational(i));
									// Redo applies the change at once, and AddAction records it
									// for undo.
									act.Redo();
									mgr.AddAction(act);
								}
							}
						}
						if (childOrder != null) {
							IUndoableAction act = ActionClearChildOrder(mos, childOrder);
							act.Redo();
							mgr.AddAction(act);
						}
					}
				}
			}
			// Runs after the undo scope has closed, so the tree reflects all committed changes.
			ModuleTreeFactory.Refill();
		}

		#endregion

		#region methods

		/// <summary>
		/// Redo adds the index property, and undo removes the property of that type by its type
		/// guid.
		/// </summary>
		static IUndoableAction ActionSetChildIndex(IMetaObjectStub mos, Rational rIndex) {
			return new GenericObjAction<IObject>(mos.ProjectHandle, mos.ObjectGuid,
				delegate(IObject obj) { obj.MetaObject.AddProperty(new ChildIndexProperty(rIndex)); },
				delegate(IObject obj) { obj.MetaObject.RemoveProperty(OH.TypeGuid<ChildIndexProperty>()); },
				"Setting child index", "Removing child index");
		}

		/// <summary>
		/// Undo puts the original list instance back onto the object.
		/// </summary>
		static IUndoableAction ActionClearChildOrder(IMetaObjectStub mos, ArrayList childOrderOld) {
			return new GenericObjAction<IObject>(mos.ProjectHandle, mos.ObjectGuid,
				delegate(IObject obj) { SetChildOrder(obj, null); },
				delegate(IObject obj) { SetChildOrder(obj, childOrderOld); },
				"Clearing child order", "Resetting child order");
		}

		/// <summary>
		/// Objects that are neither an instance nor a slot are left unchanged.
		/// </summary>
		static void SetChildOrder(IObject obj, ArrayList childOrder) {
			if (obj is ModuleInstanceObject) {
				((ModuleInstanceObject)obj)._ChildOrder = childOrder;
			} else if (obj is ModuleSlotObject) {
				((ModuleSlotObject)obj)._ChildOrder = childOrder;
			}
		}

		static bool IsOurObj(IMetaObjectStub mos) {
			return OH.HasObjType<ModuleInstanceObject>(mos) || OH.HasObjType<ModuleSlotObject>(mos);
		}

		#endregion
	}

	#endregion
}
