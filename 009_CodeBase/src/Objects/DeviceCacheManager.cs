/*
 * Keeps a per-project cache of information pulled from device objects, and keeps it in step with
 * the object manager each time ProcessDevices is called with a project handle. A new handle
 * empties the cache. A changed last-change time from the object manager starts a rescan. The
 * rescan drops entries whose objects are gone, re-extracts entries whose modification counter
 * moved, and adds objects whose type is assignable to IDeviceObject. Callers construct it with the
 * extraction delegate, call ProcessDevices, then read Infos.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using static PELTELOR.ElreVia.Core.SystemInstances;

namespace CodeBase.Objects
{
    /// <summary>
    /// Snapshot of a stub's identity and modification counter taken at construction, paired with
    /// the extracted info; the manager compares this counter to detect edits.
    /// </summary>
    public class DeviceCacheMetaInfo<I>
    {
        public DeviceCacheMetaInfo(IMetaObjectStub3 stub, I info)
        {
            ProjectHandle = stub.ProjectHandle;
            ObjectGuid = stub.ObjectGuid;
            Name = stub.Name;
            ModificationCounter = stub.ModificationCounter;
            Info = info;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public string Name { get; private set; }

        public int ModificationCounter { get; private set; }

        public I Info { get; private set; }
    }

    public class DeviceCacheManager<I> where I : class
    {
        private readonly Func<IMetaObjectStub, I> _extractDeviceInfo;

        /// <summary>
        /// Starts at -1, so the first call with any other handle takes the reset path.
        /// </summary>
        private int _projectHandle = -1;

        private DateTime _lastChange = DateTime.MinValue;

        private Dictionary<Guid, DeviceCacheMetaInfo<I>> _cache = new Dictionary<Guid, DeviceCacheMetaInfo<I>>();

        public DeviceCacheManager(Func<IMetaObjectStub, I> extractDeviceInfo)
        {
            _extractDeviceInfo = extractDeviceInfo;
        }

        public IEnumerable<DeviceCacheMetaInfo<I>> Infos => _cache.Values;

        public bool ProcessDevices(int projectHandle)
        {
            var processed = false;
            if (_projectHandle != projectHandle)
            {
                processed = true;
                _projectHandle = projectHandle;
                _lastChange = DateTime.MinValue;
                _cache.Clear();
            }

            // Any difference, not only a later time, triggers a rescan; after a reset the
            // comparison is against DateTime.MinValue.
            var lastChange = ObjectMgr.GetLastChange(projectHandle);
            if (_lastChange.CompareTo(lastChange) != 0)
            {
                _lastChange = lastChange;
                processed = true;

                // Every object GUID starts mapped to null; cached GUIDs get their stub filled in
                // below, so entries still null afterwards are objects not yet cached.
                var objects = ObjectMgr.GetAllObjects(projectHandle).ToDictionary(objectGuid => objectGuid, objectGuid => (IMetaObjectStub3)null);
                // Iterates over a copy of the keys because the loop replaces and removes cache
                // entries, which would break enumeration of the live dictionary.
                foreach (var guid in _cache.Keys.ToArray())
                {
                    if (objects.ContainsKey(guid))
                    {
                        var stub = objects[guid] = (IMetaObjectStub3)ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                        // Re-extracts only when the counters differ, e.g. cached 3 versus stub 4;
                        // an equal counter keeps the existing info.
                        if (_cache[guid].ModificationCounter != stub.ModificationCounter)
                        {
                            processed = true;
                            _cache[guid] = new DeviceCacheMetaInfo<I>(stub, _extractDeviceInfo(stub));
                        }
                    }
                    else
                    {
                        processed = true;
                        _cache.Remove(guid);
                    }
                }

                // Loads a stub for each uncached GUID and keeps only those whose object type is a
                // device.
                var newObjs = objects.Where(objPair => objPair.Value == null).Select(pair => new { objectGuid = pair.Key, stub = (IMetaObjectStub3)ObjectMgr.GetMetaObjectStub(projectHandle, pair.Key) }).Where(a => typeof(IDeviceObject).IsAssignableFrom(a.stub.ObjectType)).Select(a => a.stub).ToArray();
                foreach (var stub in newObjs)
                {
                    processed = true;
                    var objectGuid = stub.ObjectGuid;
                    objects[objectGuid] = stub;
                    if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    {
                        var info = new DeviceCacheMetaInfo<I>(stub, _extractDeviceInfo(stub));
                        _cache[objectGuid] = info;
                    }
                }
            }

            return processed;
        }
    }
}
