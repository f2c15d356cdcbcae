/*
 * Decides whether an edited copy of a device differs from the stored one and, only then, writes
 * the copy back through the object manager. CommitOnChange calls the device-level CheckChanged,
 * which walks connectors and their host parameters in index order. It hands each parameter pair to
 * the element-level CheckChanged, which recurses through structure members and compares leaf
 * values. Any exception during comparison counts as a change, so a failure leans toward writing
 * rather than silently dropping an edit.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class DeviceObjectHelper
    {
        static public void CommitOnChange( IDeviceObject oldDevice, IDeviceObject newDevice)
        {
            IMetaObject metaObject = null;
            // Stays true unless the lookup or ReplaceObject throws; in that case the finally block
            // passes false to SetObject, so the opened modification is closed without committing.
            bool bCommit = true;
            
            try
            {
                if (CheckChanged(oldDevice, newDevice))
                {
                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(oldDevice.MetaObject.ProjectHandle, oldDevice.MetaObject.ObjectGuid);
                    if (metaObject != null)
                        ((IMetaObject2)metaObject).ReplaceObject(newDevice);
                }
            }
            catch
            {
                bCommit = false;    
            }
            finally
            {
                // Runs even after an exception, so an object obtained for modification is handed
                // back whenever it is still open. When no change was found, metaObject is still
                // null and nothing is called.
                if (metaObject != null && metaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaObject, bCommit);
            }
        }

        static public bool CheckChanged(IDeviceObject oldDevice, IDeviceObject newDevice)
        {
            bool bReturn = false;
            try
            {
                // Connectors are matched by index, counted over the old device only, so extra
                // connectors on the new device are not examined. Any exception, such as one from
                // indexing past the new device's connectors, lands in the catch and reports a
                // change.
                for (int i = 0; i < oldDevice.Connectors.Count; i++)
                {
                    IConnector oldConn = oldDevice.Connectors[i];
                    IConnector newConn = newDevice.Connectors[i];

                    // A differing parameter count is itself a change, with no need to compare
                    // values.
                    if (oldConn.HostParameterSet.Count == newConn.HostParameterSet.Count)
                    {
                        for (int j = 0; j < oldConn.HostParameterSet.Count; j++)
                        {
                            IDataElement oldParam = oldConn.HostParameterSet[j];
                            IDataElement newParam = newConn.HostParameterSet[j];

                            if (CheckChanged(oldParam, newParam))
                            {
                                bReturn = true;
                                // Leaves only the parameter loop, and the connector loop goes on.
                                // bReturn is never reset to false, so the result stays true.
                                break;
                            }
                        }
                    }
                    else
                    {
                        bReturn = true;
                        break;
                    }
                }
            }
            catch
            {
                bReturn = true;
            }

            return bReturn;
        }

        public static bool CheckChanged(IDataElement element1, IDataElement element2)
        {
            bool bReturn = false;
            try
            {
                IConverterFromIEC convFrIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                // Structures are compared member by member, matching by name rather than position.
                // A member missing from element2 is skipped, and members only in element2 are not
                // seen. Example: old {A=1, B=2} against new {A=1} compares only A and returns
                // false.
                if (BaseDataTypes.IsStructureType(element1.Info.TypeInfo.BaseDataType))
                {
                    for (int i = 0; i < element1.SubElements.Count; i++)
                    {
                        IDataElement subElement1 = element1.SubElements[i];
                        IDataElement subElement2 = element2.SubElements[subElement1.Name];
                        if(subElement2 != null)
                            if( CheckChanged( subElement1, subElement2 ))
                                return true;
                    }
                }
                else
                {
                    // STRING values go through the IEC converter and are compared as .NET strings,
                    // so two values that decode to the same text count as equal.
                    if ( element1.Info.TypeInfo.BaseDataType == DataType.STRING )
                    {
                        if (convFrIec.GetString(element1.Value) != convFrIec.GetString(element2.Value))
                            return true;
                    }
                    else
                    {
                        if (element1.Value != element2.Value)
                            return true;
                    }
                        
                }
            }
            catch
            {
                // bReturn is only ever set here. Every detected difference returns true directly,
                // and a run that finds no difference falls through to false.
                bReturn = true;
            }

            return bReturn;
        }
    }
}
