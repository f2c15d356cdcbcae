using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Common base for the configuration tree: master, slaves, modules and submodules, each
    /// identified by its guid.
    /// </summary>
    internal abstract class PNIODevice : IPNIODevice
    {
        internal Guid guid;
        internal String deviceName;
        internal Boolean isPNIO2;
        internal int deviceIndex;
        internal IDeviceIdentification deviceID;
        public Guid Guid
        {
            get { return this.guid; }
        }
        public abstract IPNIODeviceIdentificationBase PNIODeviceID { get; }

        /// <summary>
        /// Tag for recording modifications
        /// </summary>
        internal Boolean modified;
        /// <summary>
        /// Tag for reloading this device
        /// </summary>
        internal Boolean reload;
        /// <summary>
        /// Tag for checking the modifications
        /// </summary>
        internal bool checkModified;
        /// <summary>
        /// Tag for checking if the device is to be re-loaded from file
        /// </summary>
        internal bool checkReload;
        /// <summary>
        /// Tag for mapping, if there are more devices of the same 
        /// startup name/product designation parameter
        /// </summary>
        internal Boolean mappingPossible;
        
        /// <summary>
        /// List of multiple mapping objects: IODevice - e.g.: SlaveCOmAddress, ModuleIdentification,...
        /// saves the device guids mapped to this device
        /// </summary>
        internal List<Guid> mappedDevices = new List<Guid>();
    }
    
    internal class PNIOConfig : PNIODevice
    {
        public PNIOConfig() { }

        public override IPNIODeviceIdentificationBase PNIODeviceID { get { return this.masterConfig; } }

        internal MasterConfig masterConfig;
        internal List<SlaveConfig> slaveDevices;
        internal bool needInit;

        /// <summary>
        /// Rebuilds the guid lookup from scratch over the master and all its descendants. The
        /// dictionary is a snapshot, so call this again after the tree changes. slaveDevices must
        /// not be null. If a guid appears twice, the later node silently replaces the earlier one.
        /// </summary>
        internal void UpdateIndex()
        {
            index.Clear();
            
            index[guid] = this;
            
            foreach (SlaveConfig slave in slaveDevices)
            {
                index[slave.guid] = slave;
                
                foreach (ModuleConfig module in slave.moduleDevices)
                {
                    index[module.guid] = module;
                    
                    foreach (SubmoduleConfig submodule in module.submoduleDevices)
                    {
                        index[submodule.guid] = submodule;
                    }
                }
            }
        }
        
        /// <summary>
        /// Walks the tree directly instead of using index, so it stays correct even when the index
        /// is stale. A slave's parent is this master. Returns null for the master's own guid or an
        /// unknown guid, and the first match wins.
        /// </summary>
        internal PNIODevice GetParent(Guid guid)
        {
            foreach (SlaveConfig slave in slaveDevices)
            {
                if (slave.guid == guid)
                {
                    return this;
                }
                foreach (ModuleConfig module in slave.moduleDevices)
                {
                    if (module.guid == guid)
                    {
                        return slave;
                    }
                    foreach (SubmoduleConfig submodule in module.submoduleDevices)
                    {
                        if (submodule.guid == guid)
                        {
                            return module;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lookup from guid to node. It is only as current as the last UpdateIndex call.
        /// </summary>
        internal Dictionary<Guid, PNIODevice> index = new Dictionary<Guid, PNIODevice>();
    }

    internal class SlaveConfig : PNIODevice
    {
        public SlaveConfig() { }

        public override IPNIODeviceIdentificationBase PNIODeviceID { get { return this.slaveCom; } }
        internal SlaveIdentification slaveCom;
        internal SlaveParamters slaveParams;
        internal Module module;
        internal List<Submodule> submodules;
        internal List<ModuleConfig> moduleDevices = new List<ModuleConfig>();
        internal ushort[] slots;

        /// <summary>
        /// If not yet initialized, the module controller should load the real startup parameters and put them
        /// </summary>
        internal Boolean isInitialized;
    }

    internal class ModuleConfig : PNIODevice
    {
        public ModuleConfig() { }

        public override IPNIODeviceIdentificationBase PNIODeviceID { get { return null; } }

        /// <summary>
        /// this module starts at "slotnr."
        /// </summary>
        internal Module module;
        internal List<SubmoduleConfig> submoduleDevices = new List<SubmoduleConfig>();
        internal ushort[] subslots;
        /// <summary>
        /// this list holds all submodules, even if not plugged
        /// </summary>
        internal List<Submodule> internalSubmodules;
    }

    internal class SubmoduleConfig : PNIODevice
    {
        public SubmoduleConfig() { }

        public override IPNIODeviceIdentificationBase PNIODeviceID { get { return null; } }

        internal Submodule submodule;
    }
}
