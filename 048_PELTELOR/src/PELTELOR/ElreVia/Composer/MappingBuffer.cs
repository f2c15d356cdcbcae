/*
 * Records which mappings in a module instance tree are set by hand. Each buffer walks the given
 * top-level instances at construction and stores one string key for every mapping that is not an
 * automatic mapping. It descends only into slot modules the instance owns. The IO buffer uses the
 * parameter location as the key, and the instance-reference buffer uses the instance path plus the
 * declaration ID.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LogicObject;

namespace PELTELOR.ElreVia.Composer
{
    public abstract class MappingBuffer
    {
        /// <summary>
        /// The field initializer runs before the base constructor body, so Set already works during
        /// the SetAllMapped calls made from the constructor.
        /// </summary>
        IDictionary<string, bool> m_Buffer = new Dictionary<string, bool>();
        public MappingBuffer(int nProj, IEnumerable<IModuleInstance> toplevel)
        {
            foreach (IModuleInstance mi in toplevel)
            {
                SetAllMapped(nProj, mi);
            }
        }

        public void Set(string stMapping)
        {
            m_Buffer[stMapping] = true;
        }
        /// <summary>
        /// Keys that were never stored return false; Set only ever stores true.
        /// </summary>
        public bool IsSet(string stMapping)
        {
            bool b;
            if (m_Buffer.TryGetValue(stMapping, out b))
            {
                return b;
            }
            return false;
        }

        public abstract void SetAllMapped(int nProj, IModuleInstance mi);
    }

    public class IOMappingBuffer : MappingBuffer
    {
        public IOMappingBuffer(int nProj, System.Collections.Generic.IEnumerable<IModuleInstance> toplevel) : base(nProj, toplevel)
        {

        }
        public override void SetAllMapped(int nProj, IModuleInstance mi)
        {
            foreach (IIoMapping mio in mi.IoMapping)
            {
                if (!(mio is IoAutoMapping) && mio.Connection is IIoChannel)
                {
                    IIoChannel ioch = (IIoChannel)mio.Connection;
                    ParamLoc pl = IOH.LocFromIoConnection(ioch);
                    Set(pl.ToString());
                }
            }

            foreach (ISlotInstance si in mi.Slots)
            {
                foreach (IModuleConnection mc in si.Modules)
                {
                    // Only owned slot modules that have a target are visited, so other ownerships
                    // and empty slots are skipped.
                    if (mc.Ownership == ESlotOwnership.Own && mc.Target != null)
                    {
                        SetAllMapped(nProj, mc.Target);
                    }
                }
            }
        }
    }

    public class InstRefMappingBuffer : MappingBuffer
    {
        public InstRefMappingBuffer(int nProj, System.Collections.Generic.IEnumerable<IModuleInstance> toplevel) : base(nProj, toplevel)
        {

        }

        public override void SetAllMapped(int nProj, IModuleInstance mi)
        {
            // The stack holds instance names from the root down to the current instance; pushing
            // before each recursive call and popping after it keeps the stack at the current
            // depth.
            Stack<string> miPath = new Stack<string>();
            miPath.Push(mi.InstanceName);
            SetAllMappedRec(nProj, mi, miPath);
        }

        private void SetAllMappedRec(int nProj, IModuleInstance mi, Stack<string> miPath)
        {
            foreach (IModuleInstRef mir in mi.InstReferences)
            {
                if (!(mir is InstRefAutoMapping))
                {
                    // A stack enumerates from the top first, so reversing it gives root-to-current
                    // order; for root A with owned child B and DeclId x, the names come out A then
                    // B, and x follows after a dot.
                    Set(new DPath(Fun.Reversed(miPath)).ToString() + "." + mir.DeclId);
                }
            }

            foreach (ISlotInstance si in mi.Slots)
            {
                foreach (IModuleConnection mc in si.Modules)
                {
                    if (mc.Ownership == ESlotOwnership.Own && mc.Target != null)
                    {
                        miPath.Push(mc.Target.InstanceName);
                        SetAllMappedRec(nProj, mc.Target, miPath);
                        miPath.Pop();
                    }
                }
            }
        }
    }
}
