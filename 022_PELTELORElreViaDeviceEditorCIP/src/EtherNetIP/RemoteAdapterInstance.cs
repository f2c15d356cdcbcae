/*
 * Maintains the function block instances that a remote EtherNet/IP adapter keeps in the required
 * libraries of its used connectors. Both methods follow one pattern: if the adapter object is open
 * only for reading, they check out a modifiable copy. They then edit the driver info of each
 * connector for which EtherNetIPHelper.CheckChildConnectorUsed is true, and in finally they write
 * the copy back, marking it dirty only when something was removed. Exceptions are swallowed, and
 * the write-back still runs. UpdateInstance obtains its library from
 * EtherNetIPHelper.GetRequiredLib and then calls CreateNewInstance.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    public static partial class RemoteAdapterInstance
    {
        #region Public Methods
        /// <summary>
        /// Removes the instance named sVariableName from the required library that equals
        /// requiredLib in name, version and vendor, and then drops that library entry from the
        /// connector's driver info. A null requiredLib or a null adapter meta object fails inside
        /// try and is ignored.
        /// </summary>
        public static void DeleteInstance(IDeviceObject adapterObject, IRequiredLib requiredLib, string sVariableName)
        {
            IDeviceObject toModifyObject = adapterObject;
            bool bEditorDirtyStatus = false;
            // Stays true when the caller already holds the object for modification; the caller
            // then owns the commit, and finally leaves the object alone.
            bool bEditorWasToModify = true;
            try
            {
                if (!adapterObject.MetaObject.IsToModify)//readonly
                {
                    // From here on the checked-out copy is edited, not the adapterObject that was
                    // passed in.
                    toModifyObject = APEnvironment.ObjectMgr.GetObjectToModify(adapterObject.MetaObject).Object as IDeviceObject;
                    bEditorWasToModify = false;
                }
                //remove require lib FBs for remote adapter
                foreach (IConnector10 con in toModifyObject.Connectors)
                {
                    if (EtherNetIPHelper.CheckChildConnectorUsed(con))
                    {
                        bool bAdpterLibRemoved = false;
                        foreach (IRequiredLib4 lib in (con as IConnector2).DriverInfo.RequiredLibs)
                        {
                            if (lib.LibName.Equals(requiredLib.LibName) && lib.Version.Equals(requiredLib.Version) &&
                                                                           lib.Vendor.Equals(requiredLib.Vendor))
                            {
                                foreach (IFbInstance FBInstanceadapter in lib.FbInstances)
                                {
                                    if (FBInstanceadapter.Instance.Variable.Equals(sVariableName))
                                    {
                                        (lib.FbInstances as IFbInstanceList2).RemoveFbInstance(FBInstanceadapter);
                                        ((con as IConnector2).DriverInfo.RequiredLibs as IRequiredLibsList2).RemoveRequiredLib(lib);
                                        bAdpterLibRemoved = true;
                                        bEditorDirtyStatus = true;
                                        break;
                                    }
                                }
                            }
                            // Ends the library loop of this connector after one removal, but later
                            // connectors are still visited.
                            if (bAdpterLibRemoved) break;
                        }
                    }
                }
            }
            catch
            {
                // Any exception ends the method without a report, and the finally block still
                // stores whatever was changed before it.
                return;
            }
            finally
            {
                // Only a copy checked out in this call is written back; the dirty flag tells
                // SetObject whether anything was removed.
                if (toModifyObject.MetaObject != null && toModifyObject.MetaObject.IsToModify && !bEditorWasToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(toModifyObject.MetaObject, bEditorDirtyStatus, null);
                }
            }
        }

        /// <summary>
        /// In the adapter's used connectors, removes the instance named after the adapter object
        /// from libraries other than the scanner's required library, and records the library it
        /// came from. If the scanner has the remote adapter instance parameter with at least three
        /// sub-elements, a new instance is then created for the scanner's library.
        /// </summary>
        public static void UpdateInstance(IDeviceObject adapterObject, IConnector scanner)
        {
            IDeviceObject toModifyObject = adapterObject;
            bool bEditorDirtyStatus = false;
            bool bEditorWasToModify = true;
            try
            {
                if (!adapterObject.MetaObject.IsToModify)//readonly
                {
                    toModifyObject = APEnvironment.ObjectMgr.GetObjectToModify(adapterObject.MetaObject).Object as IDeviceObject;
                    bEditorWasToModify = false;
                }
                //remove require lib FBs for remote adapter
                IRequiredLib4 lib4 = EtherNetIPHelper.GetRequiredLib(scanner) as IRequiredLib4;

                IRequiredLib adapterReqlib = null;
                string slibName = "";
                string slibVendor = "";
                string slibVersion = "";
                if (lib4 != null)
                {
                    bool bAdpterLibRemoved = false;
                    foreach (IConnector10 con in toModifyObject.Connectors)
                    {
                        if (EtherNetIPHelper.CheckChildConnectorUsed(con))
                        {
                            foreach (IRequiredLib4 reqlib in (con as IConnector2).DriverInfo.RequiredLibs)
                            {
                                // Wenn Default EIP Lib dann ist lib4 null .
                                // Soll aber bei ElreVia dennoch ignoriert werden(NoPropertyEditor flag)                    
                                // somit überflüssige Parametrierungen im Device Objekt ebenfalls entfernt werden
                                // Bsp.: wenn kein Default EIP Lib verwendet wird: (z.b ELREVIA-Scanner)
                                if (lib4 == null || !reqlib.Identifier.Equals(lib4.Identifier))
                                {
                                    // Counts down so that removing an entry does not shift the
                                    // indices that are still to be visited.
                                    for (int i = reqlib.FbInstances.Count - 1; i >= 0; i--)
                                    {
                                        if (reqlib.FbInstances[i].Instance.Variable.Equals(toModifyObject.MetaObject.Name))
                                        {
                                            (reqlib.FbInstances as IFbInstanceList2).RemoveFbInstance(reqlib.FbInstances[i]);
                                            // Used only as a sign that a removal took place; the
                                            // new instance is built from lib4, not from this
                                            // library.
                                            adapterReqlib = reqlib;
                                            ((con as IConnector2).DriverInfo.RequiredLibs as IRequiredLibsList2).RemoveRequiredLib(reqlib);
                                            bAdpterLibRemoved = true;
                                            bEditorDirtyStatus = true;
                                            break;
                                        }
                                    }
                                    if (bAdpterLibRemoved) break;
                                }
                            }
                        }
                    }
                }

                //add FBs to remote adapter require lib if no FB exist
                if (scanner.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE) &&  (adapterReqlib != null))
                {
                    IParameter par = scanner.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE);
                    // The three comparisons together require at least three entries, which are
                    // read as name, vendor and version from sub-elements 0, 1 and 2.
                    if (par.SubElements.Count > 0 && par.SubElements.Count > 1 && par.SubElements.Count > 2)
                    {
                        slibName    = par.SubElements[0].Value;
                        slibVendor  = par.SubElements[1].Value;
                        slibVersion = par.SubElements[2].Value;
                        if (null != lib4)
                        {
                            //adapter nennen FB vom scanner
                            CreateNewInstance(toModifyObject, lib4, slibName, slibVendor, slibVersion);
                        }
                    }

                }

            }
            catch
            {
                // Errors are swallowed here as in DeleteInstance, and the finally block below
                // still commits the checked-out copy.
                return;
            }
            finally
            {
                // Writes back only a copy this call checked out, and marks it dirty only if an
                // instance was removed.
                if (toModifyObject.MetaObject != null
                    && toModifyObject.MetaObject.IsToModify
                    && !bEditorWasToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(toModifyObject.MetaObject, bEditorDirtyStatus, null);
                }
            }
        }
        #endregion
    }
}
