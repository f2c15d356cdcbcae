/*
 * Compares a module instance object with a module definition and applies the resulting update.
 * Diff creates a ModuleDiff and fills it through five checks, covering IO mappings, parameter
 * values, slot objects, top-level info and instance data, each writing into its own fields of the
 * diff. IsInstanceUpToDate only asks that diff whether it NeedsChange. Do builds the same diff,
 * asks the user to confirm when it carries a warning, and then commits it as one compound undo
 * step. Existing entries are matched to new declarations by id through the case-insensitive
 * CmpStr.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.Composer
{
    internal static class UpdateModule
    {
        public static bool IsInstanceUpToDate(IModuleInstanceObject mio, IModule md, ICompileInfo ci)
        {
            ModuleDiff diff = Diff(mio, md, ci);
            return !diff.NeedsChange();
        }

        public static ModuleDiff Diff(IModuleInstanceObject mio, IModule mdNew, ICompileInfo ci)
        {
            ModuleDiff diff = new ModuleDiff(mio, mdNew);

            CheckIoUpdate(diff);
            CheckParamUpdate(ci, diff);
            CheckSlotUpdate(diff);
            CheckToplevelInfo(diff);
            CheckInstanceData(ci, diff);
            
            return diff;
        }

        public static void Do(IModuleInstanceObject mio, IModule mdNew, ICompileInfo ci)
        {
            ModuleDiff diff = Diff(mio, mdNew, ci);

            string stWarn = diff.GetWarningMessage();
            // An empty warning text means the commit goes ahead without a prompt.
            if (stWarn != "")
            {
                IMessageService msgSvc = SystemInstances.Engine.MessageService;
                string stMsg = String.Format(Strings.Upd_Changes_1, stWarn);
                PromptResult dr = msgSvc.Prompt(stMsg, PromptChoice.YesNo, PromptResult.No);
                // Any answer other than Yes, including the default No, leaves the instance
                // unchanged.
                if (dr != PromptResult.Yes) return;
            }

            // The project handle of the instance's meta object selects the undo manager that
            // records the changes.
            int nProj = ((IObject)diff.Inst).MetaObject.ProjectHandle;
            IUndoManager undoMgr = OH.GetUndoManager(nProj);
            // Commit runs inside the using block, so its changes are gathered under one
            // CompoundUndoAction that is disposed when the block ends, even if Commit throws.
            using (var undoActions = new CompoundUndoAction(undoMgr))
            {
                diff.Commit();
            }
        }

        private static void CheckIoUpdate(ModuleDiff diff)
        {
            // determine io changes
            List<Pair<IIoMapping, IModuleIoDecl>> missingIoMapping = new List<Pair<IIoMapping, IModuleIoDecl>>();
            List<IModuleIoDecl> missingIos = new List<IModuleIoDecl>();

            // Mappings are keyed by DeclId and declarations by Id; going by the list types,
            // unmatched existing mappings land in diff.invalidIOMappings.
            Fun.Diff(
                ((IModuleInstance)diff.Inst).IoMapping,
                diff.NewMetaData.Ios,
                (IIoMapping iio) => iio.DeclId,
                (IModuleIoDecl iod) => iod.Id,
                CmpStr,
                missingIos,
                diff.invalidIOMappings,
                missingIoMapping
            );
        }

        private static void CheckParamUpdate(ICompileInfo ci, ModuleDiff diff)
        {
            // check parameter updates
            List<Pair<IParamValue, IModuleParamDecl>> missingParamVals = new List<Pair<IParamValue, IModuleParamDecl>>();
            List<IModuleParamDecl> missingParams = new List<IModuleParamDecl>();

            // Same matching as for IO: parameter values by DeclId against declarations by Id, with
            // unmatched existing values collected in diff.invalidParamValues.
            Fun.Diff(
                ((IModuleInstance)diff.Inst).ParameterValues,
                diff.NewMetaData.Params,
                pv => pv.DeclId,
                pd => pd.Id,
                CmpStr,
                missingParams,
                diff.invalidParamValues,
                missingParamVals
            );
        }

        private static void CheckSlotUpdate(ModuleDiff diff)
        {
            List<Pair<IModuleSlotObject, IModuleSlotDecl>> updSlots = new List<Pair<IModuleSlotObject, IModuleSlotDecl>>();

            // Slot objects are taken in tree order with the ones ModuleDiff.IsSpecialOrphanSlotI
            // flags left out, and copied to a list so the order check below can index them.
            var slotObjs = ListH.Create(
                    Fun.Filter(Fun.Not<IModuleSlotObject>(ModuleDiff.IsSpecialOrphanSlotI),
                        OH.EnumChildrenOrderedT<IModuleSlotObject>(OH.GetStub((IObject)diff.Inst))
                    ));
            var slotDecls = ListH.Create(diff.NewMetaData.Slots);
            List<IModuleSlotObject> invalidSlotObjs = new List<IModuleSlotObject>();

            // test whether new slot decls still exist in meta data, and store old ones to modify
            Fun.Diff(
                slotObjs,
                slotDecls,
                (IModuleSlotObject mos) => mos.SlotId,
                sd => sd.Id,
                CmpStr,
                diff.missingSlots,
                invalidSlotObjs,
                updSlots
            );

            // collect invalidSlots forReporting
            diff.invalidSlots.AddRange(Fun.Map(OH.GetStub, invalidSlotObjs));

            // collect missing slotobjects
            foreach (var x in updSlots)
            {
                // Each pair holds an existing slot object and the new declaration with the same
                // id.
                IModuleSlotObject mosCur = x.first;
                IModuleSlotDecl mosDecl = x.second;

                // collect slot objects of modules that no longer fit for refs & instances
                foreach (IMetaObjectStub c in OH.ConnectedObjs(mosCur))
                {
                    // For a slot that still exists, an instance is orphaned only when the new
                    // declaration makes the slot referenced, a reference only when it makes it
                    // owned.
                    if (OH.HasObjType<IModuleInstanceObject>(c) &&
                        mosDecl.Ownership == ESlotOwnership.Referenced)
                    {
                        diff.orphanedInstances.Add(c);
                    }
                    else if (OH.HasObjType<IModuleReferenceObject>(c) &&
                        mosDecl.Ownership == ESlotOwnership.Owned)
                    {
                        diff.orphanedReferences.Add(c);
                    }
                }
            }

            // collect orphaned instances & refs in deleted slot objects
            foreach (IModuleSlotObject mos in invalidSlotObjs)
            {
                // A slot removed from the metadata orphans every connected instance and reference,
                // whatever its ownership.
                foreach (IMetaObjectStub c in OH.ConnectedObjs(mos))
                {
                    if (OH.HasObjType<IModuleInstanceObject>(c))
                        diff.orphanedInstances.Add(c);
                    else if (OH.HasObjType<IModuleReferenceObject>(c))
                        diff.orphanedReferences.Add(c);
                }
            }

            // CheckOrder
            if (diff.missingSlots.Count != 0 || diff.invalidSlots.Count != 0)
            {
                // Any added or removed slot counts as an order change without comparing positions.
                diff.slotOrderDiff = ESlotOrderDiff.OrderChanged;
            }
            else
            {
                diff.slotOrderDiff = ESlotOrderDiff.None;

                // Otherwise ids are compared position by position and the loop stops at the first
                // mismatch: objects [A, B] against declarations [B, A] fail at index 0.
                for (int i = 0, iLim = slotObjs.Count; i != iLim &&
                    diff.slotOrderDiff == ESlotOrderDiff.None; i++)
                {
                    if (!GenH.StrEqCI(slotObjs[i].SlotId, slotDecls[i].Id))
                        diff.slotOrderDiff = ESlotOrderDiff.OrderChanged;
                }
            }
        }

        private static void CheckToplevelInfo(ModuleDiff diff)
        {
            // check toplevel-infos
            IModuleInstanceObject mio = diff.Inst;
            IModule md = diff.NewMetaData;
            IModuleInstanceToplevelInfo tli = mio.ToplevelInfo;
            IModuleToplevelInfo tlmd = md.ToplevelInfo;
            // When both infos are null or both present, tlInfoDiff keeps whatever value ModuleDiff
            // starts with.
            if (tli == null && tlmd != null)
            {
                diff.tlInfoDiff = ETLInfoDiff.TLMissing;
            }
            else if (tli != null && tlmd == null)
            {
                diff.tlInfoDiff = ETLInfoDiff.TLInvalid;
            }

            // check whether tasks have been deleted in new meta data
            if (tli == null || tlmd == null) return;

            foreach (EStandardTask t in GenH.StandardTasks)
            {
                string st = tli.GetTaskName(t);
                // A task the instance names but the new top-level info has no standard task info
                // for is recorded as invalid.
                if (st != "" && tlmd.GetStandardTaskinfo(t) == null)
                {
                    diff.invalidTasks.Add(t);
                }
            }

        }

        private static void CheckInstanceData(ICompileInfo ci, ModuleDiff diff)
        {
            // Each instance data item computes its own diff against the new metadata; the query
            // runs when AddRange enumerates it.
            var idds = from id in ((IModuleInstance)diff.Inst).EnumInstanceData()
                       select id.Diff(ci, diff.NewMetaData);
            diff.instanceDataDiffs.AddRange(idds);
        }

        private static int CmpStr(string stA, string stB)
        {
            // Ordering ignores case, so ids "IO1" and "io1" match when Fun.Diff pairs entries.
            return GenH.StrCmpCI(stA, stB);
        }
    }
}
