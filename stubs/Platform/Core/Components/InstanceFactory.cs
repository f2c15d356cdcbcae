// Stand-in for the platform's instance factory: system instances by interface name, instances by type guid.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class InstanceFactory
    {
        readonly ComponentManager _manager;

        internal InstanceFactory(ComponentManager manager)
        {
            _manager = manager;
        }

        /// <summary>Raised with the new system instance as sender.</summary>
        public event EventHandler SystemInstanceCreated;

        internal void RaiseSystemInstanceCreated(object instance)
        {
            if (SystemInstanceCreated != null)
                SystemInstanceCreated(instance, EventArgs.Empty);
        }

        /// <summary>The system instance that serves the interface of that full name (created on first request), or null.</summary>
        public object GetSystemInstance(string fullName)
        {
            return _manager.FindSystemInstance(fullName, true);
        }

        public T GetSystemInstance<T>()
        {
            return _manager.GetSystemInstance<T>();
        }

        public bool IsSystemInstanceAvailable(string fullName)
        {
            return _manager.FindSystemInstance(fullName, false) != null;
        }

        public bool IsSystemInstanceAvailable<T>()
        {
            return IsSystemInstanceAvailable(typeof(T).FullName);
        }

        public T TryGetSystemInstance<T>()
        {
            object instance = _manager.FindSystemInstance(typeof(T).FullName, false);
            return instance is T ? (T)instance : default(T);
        }

        public object CreateInstance(Guid typeGuid)
        {
            return _manager.CreateInstance(typeGuid);
        }

        public Type GetPlugInType(Guid typeGuid, VersionConstraint version, bool bThrow)
        {
            return _manager.GetPlugInType(typeGuid, bThrow);
        }
    }
}
