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

        /// <summary>
        /// A class of the loaded parts, else the class of an installed plug-in (in the version the
        /// constraint picks), loaded from the plug-in's assembly.
        /// </summary>
        public Type GetPlugInType(Guid typeGuid, VersionConstraint version, bool bThrow)
        {
            Type type = _manager.GetPlugInType(typeGuid, false) ?? _manager.GetInstalledPlugInType(typeGuid, version);
            if (type == null && bThrow)
                throw new ArgumentException("No component with the type guid " + typeGuid);
            return type;
        }
    }
}
