/*
 * Caches deserialized GSDML profiles, one slot per registered editor object, and falls back to
 * reading the device's repository file when no slot applies. AddEditor creates a slot and, on
 * first use, subscribes to the device manager. Every DeviceUpdated event empties all slots,
 * because the event does not say which device changed. GetGsdml refills an empty slot by reusing
 * the profile of another slot with the same device Id, Type and Version, or else by loading the
 * file. LoadGsdmlFile deserializes the file with XmlSerializer, reports errors through the message
 * service and returns null on failure.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;

namespace PELTELOR.ElreVia.ProfinetIO
{
    static class GsdmlBuffer
    {
        /// <summary>
        /// Keys are the editor objects themselves, held until RemoveEditor is called.
        /// </summary>
        private static Dictionary<object, GsdmlData> editorRefs = new Dictionary<object, GsdmlData>();
        /// <summary>
        /// Set by Init; while the lookup keeps returning null, Init retries it on each AddEditor,
        /// and the handler is attached only on the call that gets a manager.
        /// </summary>
        private static IDeviceManager deviceManager;

        internal static void AddEditor(object editor)
        {
            Init();
            // The indexer replaces any existing entry, so adding the same editor again resets its
            // slot.
            editorRefs[editor] = new GsdmlData();
        }

        internal static void RemoveEditor(object editor)
        {
            editorRefs.Remove(editor);
        }

        private static void Init()
        {
            if (deviceManager == null)
            {
                deviceManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceManager).FullName) as IDeviceManager;
                if (deviceManager != null)
                {
                    deviceManager.DeviceUpdated += new DeviceEventHandler(deviceManager_DeviceUpdated);
                }
            }

        }

        private static void deviceManager_DeviceUpdated(object sender, DeviceEventArgs e)
        {
            //don't know which device has been updated
            //delete all buffers
            //it will be updated on the next call of GetGsdml()
            foreach (GsdmlData data in editorRefs.Values)
            {
                // Entries are cleared rather than removed, so registered editors keep their slots
                // and refill them lazily.
                data.Clear();
            }
        }

        internal static ISO15745Profile GetGsdml(object editor, IDeviceObject device)
        {
            GsdmlData data = null;
            // A null or unregistered editor skips the cache and reloads the file on every call.
            if (editor != null && editorRefs.TryGetValue(editor, out data))
            {
                // A null deviceID marks an empty slot, both when the slot is new and after Clear.
                if (data.deviceID == null)
                {
                    //buffer is empty (deletion by DeviceUpdate)
                    //check whether another editor, with the same device type or version,
                    //has a filled buffer
                    data.deviceID = device.DeviceIdentification;
                    foreach (GsdmlData other in editorRefs.Values)
                    {
                        if (other != data && other.deviceID != null)
                        {
                            if (other.deviceID.Id == data.deviceID.Id &&
                                other.deviceID.Type == data.deviceID.Type &&
                                other.deviceID.Version == data.deviceID.Version)
                            {
                                // Both slots then refer to the same profile object.
                                data.xml = other.xml;
                                break;
                            }
                        }
                    }
                    if (data.xml == null)
                    {
                        //no xml found
                        //load the xml
                        data.xml = LoadGsdmlFile(device);
                    }
                }
                if (data.xml != null)
                {
                    return data.xml;
                }
            }
            return LoadGsdmlFile(device);
        }

        internal static IRepositoryFileReference GetFileRef(IDeviceObject device)
        {
            // With no additional files there is no reference, and loading yields null.
            if(device.DeviceInfo.AdditionalFiles != null)
            {
                IRepositoryFileReference fileref = device.DeviceInfo.AdditionalFiles[GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION];
                return fileref;
            }
            return null;

        }

        private static ISO15745Profile LoadGsdmlFile(IDeviceObject device)
        {
            IRepositoryFileReference fileref = GetFileRef(device);

            return LoadGsdmlFile(fileref);
        }

        internal static ISO15745Profile LoadGsdmlFile(IRepositoryFileReference fileref)
        {
            if (fileref != null)
            {
                Stream stream = null;
                try
                {
                    stream = fileref.OpenFileStream();
                    XmlReader reader = XmlReader.Create(stream);
                    XmlSerializer serializer = new XmlSerializer(typeof(ISO15745Profile));
                    // If the root element does not fit ISO15745Profile, the method returns null
                    // without reporting anything.
                    if (serializer.CanDeserialize(reader))
                    {
                        ISO15745Profile ret = (ISO15745Profile)serializer.Deserialize(reader);
                        if (ret != null)
                            ret.CultureInfo = Thread.CurrentThread.CurrentUICulture;
                        ret.RebuildBuffers();
                        return ret;
                    }
                }
                catch (Exception e)
                {
                    // Reports only the exception message; the method then returns null.
                    PELTELOR.ElreVia.Core.SystemInstances.MessageService.Error(e.Message, "Exception"); 
                }
                finally
                {
                   // Runs on every path, including the successful return.
                   if (stream != null)
                       stream.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// A null deviceID means the slot is empty; xml can be null even when deviceID is set.
        /// </summary>
        class GsdmlData
        {
            internal IDeviceIdentification deviceID;
            internal ISO15745Profile xml;

            internal void Clear()
            {
                deviceID = null;
                xml = null;
            }
        }
    }
}
