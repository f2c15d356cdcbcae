/*
 * Decides whether a catalogue device description may be offered for insertion under the one
 * project node currently selected. Match accepts only a module candidate below a Sercos slave or
 * module, then hands the slave, an index and the candidate to CheckConstraints. CheckConstraints
 * collects output module types from the slave's connector interfaces and narrows them by walking
 * the slave's sub-objects in ascending Index order up to that index. It succeeds when the
 * candidate exposes a matching input type. Objects are read through SystemInstances.ObjectMgr
 * within one project handle, and the filter keeps no state between calls.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [TypeGuid("{23DC158C-CE17-4209-8F54-97D702C2FBC4}")]
    public class ModularDeviceCatalogueFilter : IDeviceCatalogueFilter
    {

        #region IDeviceCatalogueFilter Members

        /// <summary>
        /// Returns true only when two conditions hold: the candidate shares a module interface
        /// string outside the Connector namespace with the slave, and some collected output type
        /// has an IN counterpart on the candidate. iIndex is the sub-object Index treated as the
        /// immediate predecessor. Its FLM outputs replace the collected list, and once it is
        /// reached, later sub-objects are not read.
        /// </summary>
        private bool CheckConstraints(int iProjectHandle, IDeviceObject2 slavedevice, int iIndex, IDeviceDescription device)
        {
            // Upper-cased module type tokens taken from OUT interfaces. The list starts with the
            // slave's own outputs and is replaced or narrowed while preceding sub-objects are
            // walked.
            List<string> relevantFlmModuleType = new List<string>();
            string IN_PARAMCAT_PREFIX = Sercos3DeviceDescriptionConverter.INTERFACE_COMMON_SERCOS3_MODULE + ".Connector.";
            string MODULE_INTERFACE = Sercos3DeviceDescriptionConverter.INTERFACE_COMMON_SERCOS3_MODULE;
            bool hasModularInterface = false;

            //check for values at slave
            foreach (IConnector7 con in slavedevice.Connectors) {
                if (con.AdditionalInterfaces.Count > 0) {
                    foreach (string stInterface in con.AdditionalInterfaces) {
                        if (stInterface.StartsWith(IN_PARAMCAT_PREFIX)) {
                            // Interfaces of the form <module
                            // interface>.Connector.<direction>.<type> are split after the prefix
                            // and upper-cased, so Out.Flm1_2MBaud gives the tokens OUT and
                            // FLM1_2MBAUD. A type that contains a further dot yields three tokens
                            // and is ignored.
                            string[] tokens = stInterface.Substring(IN_PARAMCAT_PREFIX.Length).ToUpperInvariant().Split('.');
                            if (tokens.Length == 2 && tokens[0] == "OUT") {
                                relevantFlmModuleType.Add(tokens[1]);
                            }
                        }
                        else if (stInterface.StartsWith(MODULE_INTERFACE)) {
                            foreach (IConnector7 conDev in device.Connectors) {
                                foreach (string devInterface in conDev.AdditionalInterfaces) {
                                    if (stInterface == devInterface) {
                                        hasModularInterface = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (!hasModularInterface) {
                return false;
            }

            //check preceding slaves/modules            
            if (slavedevice.MetaObject.SubObjectGuids.Length > 0) {
                // SortedList orders sub-objects by their Index so the walk runs from the first
                // module to the last. Two sub-objects with the same Index would make Add throw,
                // and objects that cannot be read are left out.
                SortedList<int, Guid> subObjectGuids = new SortedList<int, Guid>();
                foreach (Guid subguid in slavedevice.MetaObject.SubObjectGuids) {
                    IMetaObject obj = SystemInstances.ObjectMgr.GetObjectToRead(iProjectHandle, subguid);
                    if (obj != null) {
                        subObjectGuids.Add(obj.Index, subguid);
                    }
                }
                foreach (Guid guid in subObjectGuids.Values) {
                    IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(iProjectHandle, guid);
                    if (mo.Object is IDeviceObject2) {
                        IDeviceObject2 precedingdevice = mo.Object as IDeviceObject2;
                        foreach (IConnector7 conDev in precedingdevice.Connectors) {
                            if (conDev.AdditionalInterfaces.Count > 0) {
                                bool sercos500k = false;
                                bool sercos2mbd = false;
                                // The baud flags and firstFLM reset for every connector, so the
                                // collected list is cleared at most once per connector of the
                                // predecessor module.
                                bool firstFLM = true;
                                foreach (string stInterface in conDev.AdditionalInterfaces) {
                                    if (stInterface.StartsWith(IN_PARAMCAT_PREFIX)) {
                                        string[] tokens = stInterface.Substring(IN_PARAMCAT_PREFIX.Length).ToUpperInvariant().Split('.');
                                        if (tokens.Length == 2 && tokens[0] == "OUT") {
                                            if (tokens[1].EndsWith("500KBAUD")) {
                                                sercos500k = true;
                                            }
                                            if (tokens[1].EndsWith("2MBAUD")) {
                                                sercos2mbd = true;
                                            }
                                            //only add IP-Channels from the precending module
                                            if (iIndex == mo.Index && tokens[1].StartsWith("FLM")) {
                                                if (firstFLM) {
                                                    //first precending IP-Channel was found, all other FLM-Modultypes should not be taken into consideration for leating types
                                                    relevantFlmModuleType.Clear();
                                                    firstFLM = false;
                                                }
                                                relevantFlmModuleType.Add(tokens[1]);
                                            }
                                        }
                                    }
                                }
                                //MBD channels has to match succeeding connection speed      
                                if (sercos500k || sercos2mbd) {
                                    List<string> toKeep = new List<string>();
                                    foreach (String stKey in relevantFlmModuleType) {
                                        if (sercos500k && stKey.EndsWith("500KBAUD")) {
                                            toKeep.Add(stKey);
                                        }
                                        if (sercos2mbd && stKey.EndsWith("2MBAUD")) {
                                            toKeep.Add(stKey);
                                        }
                                    }
                                    relevantFlmModuleType = toKeep;
                                }
                            }
                        }
                    }
                    // Stops after the predecessor, so later sub-objects do not affect the result.
                    if (iIndex == mo.Index) {
                        break;
                    }
                }
            }

            //check IP-Channels in the current module
            foreach (String flmModType in relevantFlmModuleType) {
                foreach (IConnector7 conDev in device.Connectors) {
                    foreach (string stInterface in conDev.AdditionalInterfaces) {
                        if (stInterface.StartsWith(IN_PARAMCAT_PREFIX)) {
                            string[] tokens = stInterface.Substring(IN_PARAMCAT_PREFIX.Length).ToUpperInvariant().Split('.');
                            if (tokens.Length == 2 && tokens[1] == flmModType && tokens[0] == "IN") {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rejects the candidate unless a primary project exists and exactly one node is selected;
        /// null, empty and multiple selections all return false.
        /// </summary>
        public bool Match(IDeviceDescription device)
        {
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                return false;
            ISVNode[] selectedNodes = primaryProject.SelectedSVNodes;
            if (selectedNodes == null)
                return false;
            if (selectedNodes.Length == 0)
                return false;
            if (selectedNodes.Length > 1)
                return false;
            IMetaObjectStub parentStub = SystemInstances.ObjectMgr.GetMetaObjectStub(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
            if (typeof(IDeviceObject2).IsAssignableFrom(parentStub.ObjectType)) {
                bool slaveType = true;
                bool modulType = true;
                // Both flags start true and are passed by reference to
                // Sercos3Notification.CheckDeviceProperties along with the slave and module type
                // constants. The node is handled if either flag is still true afterwards.
                Sercos3Notification.CheckDeviceProperties(parentStub, ref slaveType, Sercos3Constants.SERCOSSLAVE_TYPE);
                Sercos3Notification.CheckDeviceProperties(parentStub, ref modulType, Sercos3Constants.SERCOSMODUL_TYPE);
                if (slaveType || modulType) {
                    IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
                    if (mo != null) {
                        IDeviceObject2 slavedevice = (IDeviceObject2)mo.Object;
                        // For a selected slave and a module candidate, the index passed is the
                        // sub-object count minus one, so the sub-object with that Index acts as
                        // the predecessor. With no sub-objects the index is -1, the sub-object
                        // walk is skipped, and only the slave's own outputs are used.
                        if (slavedevice.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE 
                            && device.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE) {
                            //check slave <-> first/next module constraints
                            return CheckConstraints(selectedNodes[0].ProjectHandle, slavedevice, slavedevice.MetaObject.SubObjectGuids.Length - 1, device);
                        }
                        else if (slavedevice.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE 
                            && device.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE) {
                            //check module succeedent <-> next module constraints
                            IMetaObject precedingobj = SystemInstances.ObjectMgr.GetObjectToRead(selectedNodes[0].ProjectHandle, slavedevice.MetaObject.ParentObjectGuid);
                            if (mo != null && mo.Object is IDeviceObject2) {
                                IDeviceObject2 precedingdevice = precedingobj.Object as IDeviceObject2;
                                // For a selected module and a module candidate, constraints are
                                // checked against the parent object, using the selected module's
                                // Index minus one as the predecessor index.
                                return CheckConstraints(selectedNodes[0].ProjectHandle, precedingdevice, slavedevice.MetaObject.Index - 1, device);
                            }
                        }
                    }
                }
            }
            // Any other combination, including a node that is not a device or an object that
            // cannot be read, returns false.
            return false;
        }


        #endregion
    }
}
