/*
 * Builds module slot objects under a module instance in the project tree and fills them with
 * default modules, recursing into each default module created. Each level resolves an instance,
 * adds its module path to a copied stack and adds one slot object per declared slot;
 * CreateDefaultModule then adds the default instance, applies optional default instance data
 * through an undoable action and recurses into the new instance. The module stack holds the chain
 * of module paths, so a default module already on that chain raises an error instead of recursing
 * forever. Errors for one default allocation go to the message service and do not stop the others.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    internal static class MH
    {
        public static Guid AddSlotObject(int nProj, Guid gdObjParent, IModuleSlotDecl slot, int idx)
        {
            // The stack is seeded from the parent's module path so a default module equal to the
            // parent is caught as a cycle.
            IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject>(nProj, gdObjParent);
            return AddSlotObject(nProj, gdObjParent, slot, idx, 
                Fun.Tuple(mio.ModulePath));
        }

        private static Guid AddSlotObject(int nProj, Guid gdObjParent, IModuleSlotDecl slot, int idx,
            IList<string> moduleStack)
        {
            IObjectManager om = SystemInstances.ObjectMgr;
            ModuleSlotObject mos = new ModuleSlotObject(slot.Id);
            // The object is named "Role (Id)", e.g. role Bus with id B1 gives "Bus (B1)".
            Guid gdMos = om.AddObject(nProj, gdObjParent, Guid.NewGuid(), mos, (slot.Role + " (" + slot.Id + ")"), idx);

            ICollection<IModuleDefaultAllocation> defAllocs = slot.DefaultAllocations;
            // A single-connection slot takes only the first default allocation, and the module is
            // added under gdObjParent next to the slot object, not inside it.
            if (defAllocs.Count != 0 && slot.MaxConnections == 1)
            {
                IModuleDefaultAllocation defAlloc =
                    Fun.First<IModuleDefaultAllocation>(defAllocs);

                int idxMod = idx;
                // For an appended slot (-1) the slot object is now the last child, so its index is
                // the child count minus one: with three children idxMod is 2.
                if (idxMod == -1)
                    idxMod = OH.NumChildren(nProj, gdObjParent) - 1;

                try
                {
                    CreateDefaultModule(nProj, om, slot, defAlloc, gdObjParent, idxMod, moduleStack);
                }
                catch (Exception ex)
                {
                    // Catching here means a failed default module is reported while the slot
                    // object stays and its guid is still returned.
                    SystemInstances.Engine.MessageService.Error(ex.Message);
                }
            }
            else if (defAllocs.Count != 0 && slot.MaxConnections != 1)
            {
                // A multi-connection slot gets every default allocation, each appended as a child
                // of the slot object itself.
                foreach (IModuleDefaultAllocation defAlloc in defAllocs)
                {
                    try
                    {
                        CreateDefaultModule(nProj, om, slot, defAlloc, gdMos, -1, moduleStack);
                    }
                    catch (Exception ex)
                    {
                        SystemInstances.Engine.MessageService.Error(ex.Message);
                    }
                }
            }            
            return gdMos;
        }
        
        private static void CreateDefaultModule(int nProj, IObjectManager om, IModuleSlotDecl slot, 
            IModuleDefaultAllocation defAlloc, Guid gdParent, int idx, IList<string> moduleStack)
        {
            // A default path that the repository cannot find is reported as an error naming the
            // path and slot role.
            IModule mdDef = ModuleRepository.Singleton.Find(defAlloc.DefaultModulePath);
            if (mdDef == null)
            {
                string stErr = String.Format(Strings.Utils_DefModuleNotFound_2,
                    defAlloc.DefaultModulePath, slot.Role);
                throw new Exception(stErr);
            }

            // The cycle check ignores case: with stack [A, B] a default path "a" is rejected.
            if (Fun.Exists(moduleStack, delegate(string st) {
                return GenH.StrEqCI(defAlloc.DefaultModulePath, st);
            }))
            {
                string stErr = String.Format(Strings.Utils_InfSeqDefModules_2,
                    defAlloc.DefaultModulePath, slot.Role);
                throw new Exception(stErr);
            }

            ModuleInstanceObject mioDef = new ModuleInstanceObject(defAlloc.DefaultModulePath, false);
            Guid gdDefMio = om.AddObject(nProj, gdParent, Guid.NewGuid(), mioDef, defAlloc.DefaultModuleName, idx);

            // recurse slot objects
            List<string> ms = new List<string>(moduleStack);
            // The copy keeps sibling branches from seeing each other's paths on the stack.
            ms.Add(defAlloc.DefaultModulePath);

            IModuleDefaultAllocation2 defAlloc2 = defAlloc as IModuleDefaultAllocation2;
            if (defAlloc2 != null)
            {
                // Redo applies the default instance data to the new instance; undo does nothing,
                // as the action's own description states.
                GenericObjAction<IModuleInstanceObject> act = new GenericObjAction<IModuleInstanceObject>
                    (
                        nProj, gdDefMio,
                        delegate(IModuleInstanceObject mioW) { defAlloc2.SetDefaultModuleInstance(mioW); },
                        delegate(IModuleInstanceObject mioW) { },
                        "Set Default Instance Data",
                        "Do Nothing to default Data cause default allocations always will be deleted with their parent"
                    );

                // The action is registered with the project's undo manager and then run once right
                // away through Redo.
                IUndoManager undoMgr = om.GetUndoManager(nProj);
                undoMgr.AddAction(act);
                act.Redo();
            }

            // Recursing with the extended stack creates the default module's own slots and their
            // defaults.
            AddSlotObjects(nProj, gdDefMio, ms);
        }

        public static void AddSlotObjects(int nProj, Guid gdObj)
        {
            // Starting with an empty stack; the instance's own path is added in the overload
            // below.
            AddSlotObjects(nProj, gdObj, Fun.Tuple<string>());
        }

        private static void AddSlotObjects(int nProj, Guid gdObj, IList<string> moduleStack)
        {
            IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject>(nProj, gdObj);
            // An instance without metadata declares no slots, so nothing is added.
            if (mio.MetaData == null) return;


            List<string> ms = new List<string>(moduleStack);
            ms.Add(mio.ModulePath);

            foreach (IModuleSlotDecl slot in mio.MetaData.Slots)
            {
                // Index -1 appends the slots in declaration order.
                AddSlotObject(nProj, gdObj, slot, -1, ms);
            }

        }
    }
}
