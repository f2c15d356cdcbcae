/*
 * Compares a module instance with new module metadata and applies the result. Callers fill the
 * public lists and enums. NeedsChange tests whether anything is recorded, and GetWarningMessage
 * describes what would be lost. Commit applies the changes in a fixed order: it moves orphans into
 * special slots, removes invalid slots, adds missing ones, rebuilds the slot order, then updates
 * the module path, IO mappings, parameter values, task names, toplevel info and instance data.
 * Most changes go through Perform, which runs each action's Redo and then registers it with the
 * project's undo manager.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A difference between a module instance in the project and a module ("module meta data").
    /// 
    /// Project instance ("left"):
    /// Module path, module type, slot instances, device parameters, IO mappings, ...
    /// 
    /// Module meta data ("right"):
    /// Module path, module type, slot declarations, parameter groups, IO channels, ...
    /// </summary>
    internal class ModuleDiff
    {
        /// <summary>
        /// The instance being updated and the target metadata; both are fixed at construction and
        /// exposed through Inst and NewMetaData.
        /// </summary>
        IModuleInstanceObject m_mio;
        IModule m_mdNew;

        /// <summary>
        /// Public fields filled by the code that builds the diff; the two orphan lists hold objects
        /// that Commit moves into special orphan slots rather than deleting.
        /// </summary>
        public List<IMetaObjectStub> invalidSlots;
        public List<IModuleSlotDecl> missingSlots;
        public List<IMetaObjectStub> orphanedInstances;     // under service-compatible slot
        public List<IMetaObjectStub> orphanedReferences;    // under service-compatible slot
        public List<IIoMapping> invalidIOMappings;
        public List<IParamValue> invalidParamValues;
        public List<EStandardTask> invalidTasks;
        public ETLInfoDiff tlInfoDiff;
        public ESlotOrderDiff slotOrderDiff;
        public List<IInstanceDataDiff> instanceDataDiffs;

        /// <summary>
        /// All lists start empty and both enums start at None, so NeedsChange is false until a
        /// caller records a difference.
        /// </summary>
        public ModuleDiff(IModuleInstanceObject mio, IModule mdNew)
        {
            m_mio = mio;
            m_mdNew = mdNew;

            invalidSlots = new List<IMetaObjectStub>();
            missingSlots = new List<IModuleSlotDecl>();
            orphanedInstances = new List<IMetaObjectStub>();
            orphanedReferences = new List<IMetaObjectStub>();
            invalidIOMappings = new List<IIoMapping>();
            invalidParamValues = new List<IParamValue>();
            invalidTasks = new List<EStandardTask>();
            tlInfoDiff = ETLInfoDiff.None;
            slotOrderDiff = ESlotOrderDiff.None;
            instanceDataDiffs = new List<IInstanceDataDiff>();
        }

        /// <summary>
        /// True as soon as any list is non-empty, either enum is not None, or any instance data
        /// diff reports NeedsChange; missingSlots and slotOrderDiff count here even though
        /// GetWarningMessage adds no line for them.
        /// </summary>
        public bool NeedsChange()
        {
            return invalidSlots.Count != 0
                || missingSlots.Count != 0
                || orphanedInstances.Count != 0
                || orphanedReferences.Count != 0
                || invalidIOMappings.Count != 0
                || invalidParamValues.Count != 0
                || invalidTasks.Count != 0
                || tlInfoDiff != ETLInfoDiff.None
                || slotOrderDiff != ESlotOrderDiff.None
                || Fun.Exists(instanceDataDiffs, IDDiffNeedsChange)
                ;
        }

        /// <summary>
        /// Named static predicate passed to Fun.Exists in NeedsChange.
        /// </summary>
        static bool IDDiffNeedsChange(IInstanceDataDiff diff) { return diff.NeedsChange; }

        /// <summary>
        /// The module instance which has to be updated.
        /// </summary>
        public IModuleInstanceObject Inst { get { return m_mio; } }

        /// <summary>
        /// The new module metadata which is the target of the update.
        /// (null if no module metadata with same device identification is present)
        /// </summary>
        public IModule NewMetaData { get { return m_mdNew; } }

        /// <summary>
        /// Builds one newline-terminated line per category that loses data, with the affected names
        /// quoted and joined by ", "; for example, two invalid IO mappings with DeclIds A and B
        /// yield "'A', 'B'" in the Upd_IosWillBeRemoved_1 text. Returns an empty string when
        /// nothing is reported.
        /// </summary>
        public string GetWarningMessage()
        {
            StringBuilder result = new StringBuilder();

            // slots will be removed
            IEnumerable<IMetaObjectStub> invalidSlotsWithChildren = Fun.Filter(
                delegate(IMetaObjectStub mosSlot) { return mosSlot.SubObjectGuids.Length > 0; },
                invalidSlots
                );
            // Only invalid slots that have sub-objects are mentioned; empty invalid slots are
            // removed by Commit without a warning.
            if (!Fun.IsEmpty(invalidSlotsWithChildren))
            {
                // Each name is wrapped in single quotes by GetMOSNameQuoted, and the quoted names
                // are folded together with a ", " separator.
                string stNames = Fun.Foldl1(Fun.Map(GetMOSNameQuoted, string.Empty, invalidSlotsWithChildren), GenH.Intersperse(", "));
                result.AppendFormat(Strings.Upd_SlotsWillBeRemoved_1, stNames);
                result.Append("\n");
            }

            // instances will be made orphaned
            if (orphanedInstances.Count != 0)
            {
                string stNames = Fun.Foldl1(Fun.Map(GetMOSNameQuoted, string.Empty, orphanedInstances), GenH.Intersperse(", "));
                result.AppendFormat(Strings.Upd_InstancesWillBeOrphaned_1, stNames);
                result.Append("\n");
            }

            // references will be made orphaned
            if (orphanedReferences.Count != 0)
            {
                string stNames = Fun.Foldl1(Fun.Map(GetMOSNameQuoted, string.Empty, orphanedReferences), GenH.Intersperse(", "));
                result.AppendFormat(Strings.Upd_ReferencesWillBeOrphaned_1, stNames);
                result.Append("\n");
            }

            // io mappings will be removed
            if (invalidIOMappings.Count != 0)
            {
                // IO mappings and parameter values are listed by their DeclId rather than by an
                // object name.
                string stNames = Fun.Foldl1(Fun.Map(delegate(IIoMapping iom) { return SingleQuote(iom.DeclId); }, string.Empty, invalidIOMappings), GenH.Intersperse(", "));
                result.AppendFormat(Strings.Upd_IosWillBeRemoved_1, stNames);
                result.Append("\n");
            }

            // param values will be removed
            if (invalidParamValues.Count != 0)
            {
                string stNames = Fun.Foldl1(Fun.Map(delegate(IParamValue pv) { return SingleQuote(pv.DeclId); }, string.Empty, invalidParamValues), GenH.Intersperse(", "));
                result.AppendFormat(Strings.Upd_ParamsWillBeRemoved_1, stNames);
                result.Append("\n");
            }

            // task infos will be removed
            if (invalidTasks.Count != 0)
            {
                // Task names are read from the instance through GenH.GetTaskName.
                string stNames = Fun.Foldl1(Fun.Map(delegate(EStandardTask task) { return SingleQuote(GenH.GetTaskName(Inst, task)); }, string.Empty, invalidTasks), GenH.Intersperse(", "));
                result.AppendFormat(Strings.Upd_TaskDefsWillBeRemoved_1, stNames);
                result.Append("\n");
            }

            // toplevel info is about to be removed
            if (tlInfoDiff == ETLInfoDiff.TLInvalid)
            {
                // Only TLInvalid warns; TLMissing means toplevel info will be created, which
                // removes nothing.
                result.Append(Strings.Upd_ToplevelInfoWillBeRemoved);
                result.Append("\n");
            }

            // Each instance data diff supplies its own warning text, and an empty string from it
            // adds no line.
            foreach (IInstanceDataDiff diff in instanceDataDiffs)
            {
                string dataLossWarning = diff.GetDataLossWarning();
                if (dataLossWarning != "")
                    result.AppendFormat("{0}\n", dataLossWarning);
            }

            return result.ToString();
        }

        /// <summary>
        /// Apply differences.
        /// </summary>
        public void Commit()
        {
            // The project handle and object GUID are captured once; the actions built below store
            // these values and resolve the object again when they run.
            int nProj = this.Inst.MetaObject.ProjectHandle;
            Guid gdObj = this.Inst.MetaObject.ObjectGuid;
            IUndoManager um = OH.GetUndoManager(nProj);

            // The order matters. Orphans are moved first, so that their special slots are among
            // the children when UpdateSlotOrder collects them. Slots are removed and added before
            // UpdateSlotOrder, because that method looks up every slot id declared in the new
            // metadata and would throw KeyNotFoundException for a declared slot that has no slot
            // object.
            MoveOrphans(nProj, gdObj, orphanedInstances, orphanedReferences);
            RemoveSlots(invalidSlots);
            AddSlots(nProj, gdObj, missingSlots);
            if (slotOrderDiff != ESlotOrderDiff.None)
                UpdateSlotOrder(um, nProj, gdObj, NewMetaData);
            ChangeModulePath(nProj, gdObj, Inst.ModulePath, NewMetaData, um);
            RemoveIOMappings(nProj, gdObj, invalidIOMappings, um);
            RemoveParameterValues(nProj, gdObj, invalidParamValues, um);
            RemoveTaskInfos(nProj, gdObj, invalidTasks, um);
            AddRemoveToplevelInfo(nProj, gdObj, tlInfoDiff, um);
            // Only diffs that report NeedsChange are applied; the action returned by Apply is run
            // and registered like the other actions.
            foreach (IInstanceDataDiff diff in instanceDataDiffs)
            {
                if (diff.NeedsChange)
                    Perform(um, diff.Apply(Inst));
            }
        }

        #region helper functions for warning message

        /// <summary>
        /// Slot ids of the special orphan slots; all comparisons with them ignore case.
        /// </summary>
        static readonly string SLOT_ID_ORPHANED_INSTANCES = "__orphanedInstances";
        static readonly string SLOT_ID_ORPHANED_REFERENCES = "__orphanedReferences";
        static string SingleQuote(string st) { return String.Format("'{0}'", st); }
        static string GetMOSNameQuoted(IMetaObjectStub mos) { return SingleQuote(mos.Name); }

        /// <summary>
        /// The type check comes first, so Resolve is only asked for stubs that really are module
        /// slot objects.
        /// </summary>
        public static bool IsSpecialOrphanSlot(IMetaObjectStub mos)
        {
            return OH.HasObjType<IModuleSlotObject>(mos)
                && IsSpecialOrphanSlotI(OH.Resolve<IModuleSlotObject>(mos));
        }

        public static bool IsSpecialOrphanSlotI(IModuleSlotObject mso)
        {
            return GenH.StrEqCI(SLOT_ID_ORPHANED_INSTANCES, mso.SlotId)
                || GenH.StrEqCI(SLOT_ID_ORPHANED_REFERENCES, mso.SlotId);
        }

        #endregion

        #region helper functions for commit

        /// <summary>
        /// Instances and references are collected into separate slots; an empty list creates no
        /// slot.
        /// </summary>
        static void MoveOrphans(int nProj, Guid gdObj, IList<IMetaObjectStub> orphanedInstances, IList<IMetaObjectStub> orphanedReferences)
        {
            MoveObjectsToSlotById(nProj, gdObj, "Orphaned instances",   SLOT_ID_ORPHANED_INSTANCES,   orphanedInstances);
            MoveObjectsToSlotById(nProj, gdObj, "Orphaned references",  SLOT_ID_ORPHANED_REFERENCES,  orphanedReferences);
        }

        private static void MoveObjectsToSlotById(int nProj, Guid gdObj, string stBaseName,
            string stSlotId, IList<IMetaObjectStub> objs)
        {
            // Returning early keeps an empty orphan slot from being added.
            if (objs.Count == 0)
                return;

            IMetaObjectStub mosParent = OH.GetStub(nProj, gdObj);

            // An existing slot with the same id (ignoring case) is reused, so orphans from later
            // updates gather in the same slot.
            IModuleSlotObject msoOrphans = Fun.Find(
                delegate(IModuleSlotObject mso_) { return GenH.StrEqCI(stSlotId, mso_.SlotId); },
                OH.EnumChildrenOrderedT<IModuleSlotObject>(mosParent));

            Guid gdMsoOrphans = Guid.Empty;
            if (msoOrphans != null)
                gdMsoOrphans = msoOrphans.MetaObject.ObjectGuid;    // need GUID for nProj
            else
            {
                msoOrphans = new ModuleSlotObject(stSlotId);  // only needed as property object; hold GUID in local variable
                // A new slot gets a fresh GUID and a name such as "Orphaned instances
                // (__orphanedInstances)"; the GUID returned by AddObject is then used to fetch the
                // stub.
                gdMsoOrphans = OH.OM.AddObject(nProj, gdObj, Guid.NewGuid(), msoOrphans, stBaseName + " (" + stSlotId + ")", -1);
            }
            IMetaObjectStub mosOrphans = OH.GetStub(nProj, gdMsoOrphans);

            // Objects are moved through the module tree's structured view, each one re-parented
            // under the orphan slot's node at position -1.
            IStructuredView sv = OH.OM.GetStructuredView(nProj, ModuleTreeFactory.TheGuid);
            foreach (IMetaObjectStub mosOrphan in objs)
                MoveObject(sv, mosOrphans, mosOrphan);
        }

        static void MoveObject(IStructuredView sv, IMetaObjectStub mosParent, IMetaObjectStub mosObj)
        {
            ISVNode svnObj = sv.GetNode(mosObj.ObjectGuid);
            ISVNode svnParent = sv.GetNode(mosParent.ObjectGuid);
            svnObj.MoveObject(svnParent, -1);
        }

        private static void RemoveSlots(IEnumerable<IMetaObjectStub> slots)
        {
            foreach (IMetaObjectStub slot in slots)
                OH.Remove(slot);
        }

        private static void AddSlots(int nProj, Guid gdParentObj, IEnumerable<IModuleSlotDecl> slots)
        {
            foreach (IModuleSlotDecl slot in slots)
                MH.AddSlotObject(nProj, gdParentObj, slot, -1);
        }

        /// <summary>
        /// First maps each current slot id to a list of GUIDs: the object connected to that slot,
        /// if any, followed by the slot itself. It then removes every child of the instance, last
        /// to first. Finally it appends the lists again, in the order of md.Slots, followed by the
        /// orphan slots if they exist. Dictionary.Add throws if two slots share an id when case is
        /// ignored.
        /// </summary>
        static void UpdateSlotOrder(IUndoManager um, int nProj, Guid gdObj, IModule md)
        {
            StringComparer stringComparer = StringComparer.InvariantCultureIgnoreCase;
            Dictionary<string, List<Guid>> diSlotObjs = new Dictionary<string, List<Guid>>(stringComparer);

            IMetaObjectStub mosParent = OH.GetStub(nProj, gdObj);
            foreach (IModuleSlotObject mso in OH.EnumChildrenOrderedT<IModuleSlotObject>(mosParent))
            {
                List<Guid> sgdObjs = new List<Guid>();

                IMetaObjectStub mosSlottedObj = OH.GetConnectedObjSingleSlot(mso);
                if (mosSlottedObj != null)
                    sgdObjs.Add(mosSlottedObj.ObjectGuid);

                sgdObjs.Add(mso.MetaObject.ObjectGuid);
                diSlotObjs.Add(mso.SlotId, sgdObjs);
            }

            // This refill action is registered with AddAction only, so it does not run now; the
            // matching RefillModuleTreeInRedo at the end is run through Perform.
            um.AddAction(RefillModuleTreeInUndo());
            // Each removal is the reverse of an append action, so undoing it appends the child
            // again.
            foreach (IMetaObjectStub mos in Fun.Reversed(OH.EnumChildrenOrdered(mosParent)))
                Perform(um, RemoveChildAction(nProj, gdObj, mos.ObjectGuid));

            foreach (IModuleSlotDecl msd in md.Slots)
                AppendChildrenWithId(um, nProj, gdObj, diSlotObjs, msd.Id);
            // Orphan slots are not declared in the metadata, so they are placed after all declared
            // slots, and only when they were found among the children.
            if (diSlotObjs.ContainsKey(SLOT_ID_ORPHANED_INSTANCES))
                AppendChildrenWithId(um, nProj, gdObj, diSlotObjs, SLOT_ID_ORPHANED_INSTANCES);
            if (diSlotObjs.ContainsKey(SLOT_ID_ORPHANED_REFERENCES))
                AppendChildrenWithId(um, nProj, gdObj, diSlotObjs, SLOT_ID_ORPHANED_REFERENCES);
            Perform(um, RefillModuleTreeInRedo());
        }

        /// <summary>
        /// Appends the GUIDs stored under stId in their list order, so a connected object comes
        /// before its slot; throws KeyNotFoundException if stId has no entry.
        /// </summary>
        static void AppendChildrenWithId(IUndoManager um, int nProj, Guid gdObj,
            IDictionary<string, List<Guid>> diSlotObjs, string stId)
        {
            foreach (Guid gdChild in diSlotObjs[stId])
                Perform(um, AppendChildAction(nProj, gdObj, gdChild));
        }

        static IReversableUndoableAction RemoveChildAction(int nProj, Guid gdObj, Guid gdChild)
        {
            return UndoAction.Reverse(AppendChildAction(nProj, gdObj, gdChild));
        }

        /// <summary>
        /// Redo appends the child at position -1; undo resolves the child GUID in the project and
        /// removes its meta object from the instance.
        /// </summary>
        static IReversableUndoableAction AppendChildAction(int nProj, Guid gdObj, Guid gdChild)
        {
            return new GenericObjAction<IModuleInstanceObject>(
                nProj,
                gdObj,
                delegate(IModuleInstanceObject mio)
                    {
                        mio.AddChild(gdChild, -1);
                    },
                delegate(IModuleInstanceObject mio)
                    {
                        mio.RemoveChild(OH.Resolve<IObject>(nProj, gdChild).MetaObject);
                    },
                "Append child",
                "Remove child"
                );
        }

        static IReversableUndoableAction RefillModuleTreeInUndo()
        {
            return UndoAction.Reverse(RefillModuleTreeInRedo());
        }

        /// <summary>
        /// Redo refills the module tree and undo does nothing (Nop).
        /// </summary>
        static IReversableUndoableAction RefillModuleTreeInRedo()
        {
            return new GenericAction(
                ModuleTreeFactory.Refill,
                Nop,
                "Refill the module tree in redo",
                "Refill the module tree in undo"
                );
        }

        static void Nop()
        {
        }

        /// <summary>
        /// Compares the paths ignoring case and registers a change action only when they differ.
        /// </summary>
        static void ChangeModulePath(int nProj, Guid gdObj, string stModulePathCurrent, IModule mdNew, IUndoManager um)
        {
            string stModulePathNew = GenH.GetQualifiedModulePath(nProj, mdNew);
            if (!GenH.StrEqCI(stModulePathCurrent, stModulePathNew))
                Perform(um, UndoAction.ChangeModulePathAction(nProj, gdObj, stModulePathCurrent, stModulePathNew));
        }

        private static void RemoveIOMappings(int nProj, Guid gdObj, IEnumerable<IIoMapping> ioms, IUndoManager um)
        {
            foreach (IIoMapping iom in ioms)
                Perform(um, UndoAction.RemoveMappingAction(nProj, gdObj, iom));
        }

        private static void RemoveParameterValues(int nProj, Guid gdObj, IEnumerable<IParamValue> pvs, IUndoManager um)
        {
            foreach (IParamValue pv in pvs)
                Perform(um, UndoAction.RemoveParamValAction(nProj, gdObj, pv));
        }

        /// <summary>
        /// For each task, redo reads the current task name, stores it, and sets the name to "";
        /// undo writes the stored name back. For example, a task named "Main" becomes "" on redo
        /// and "Main" again on undo.
        /// </summary>
        private static void RemoveTaskInfos(int nProj, Guid gdObj, IEnumerable<EStandardTask> invalidTasks, IUndoManager um)
        {
            foreach (EStandardTask task in invalidTasks)
                Perform(
                    um,
                    new GenericStateObjAction<IModuleInstanceObject, string>(
                        nProj,
                        gdObj,

                        delegate(IModuleInstanceObject mio)                             // redo => remove
                        {
                            string stOldName = GenH.GetTaskName(mio, task);
                            mio.ToplevelInfoW.SetTaskName(task, "");
                            return stOldName;
                        },

                        delegate(IModuleInstanceObject mio, string stOldName)           // undo => set
                        {
                            mio.ToplevelInfoW.SetTaskName(task, stOldName);
                        },

                        String.Format(Strings.Act_RemoveTaskInfo_1, task)
                        ));
        }

        /// <summary>
        /// TLMissing creates toplevel info, TLInvalid removes it by reversing the create action,
        /// and None does nothing.
        /// </summary>
        static void AddRemoveToplevelInfo(int nProj, Guid gdObj, ETLInfoDiff tlInfoDiff, IUndoManager um)
        {
            switch (tlInfoDiff)
            {
                case ETLInfoDiff.TLMissing:
                    Perform(um, CreateToplevelInfoAction(nProj, gdObj));
                    break;

                case ETLInfoDiff.TLInvalid:
                    Perform(um, UndoAction.Reverse(CreateToplevelInfoAction(nProj, gdObj)));
                    break;
            }
        }

        static IReversableUndoableAction CreateToplevelInfoAction(int nProj, Guid gdObj)
        {
            return new GenericObjAction<IModuleInstanceObject>(
                nProj,
                gdObj,
                mio => mio.CreateToplevelInfo(),
                mio => mio.RemoveToplevelInfo(),
                Strings.Act_CreateToplevelInfo,
                Strings.Act_RemoveToplevelInfo
                );
        }

        /// <summary>
        /// Perform an action. Necessary because we can't send a redo to the undomanager.
        /// </summary>
        static void Perform(IUndoManager um, IUndoableAction a)
        {
            // Redo runs before the action is registered, so if Redo throws, the undo manager never
            // receives the action.
            a.Redo();
            um.AddAction(a);
        }

        #endregion
    }
}
