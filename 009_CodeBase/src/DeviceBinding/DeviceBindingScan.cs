using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// Provide the methods used to fin the device implementations in the entire solution.
    /// </summary>
    public static class DeviceBindingScan
    {
        private static Dictionary<string, List<Type>> _deviceBindingTypes;

        private static List<System.Reflection.Assembly> _assembliesToScan;

        private static bool _allAssembliesScanned;

        /// <summary>
        /// Initializes static members of the <see cref="DeviceBindingScan"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This class isn't so used, it can support this no-optimized method.")]
        static DeviceBindingScan()
        {
            _deviceBindingTypes = new Dictionary<string, List<Type>>();
            _assembliesToScan = new List<System.Reflection.Assembly>();

            // Adds the event handler to detect new assemblies loaded in the application domain.
            AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
        }

        /// <summary>
        /// Gets the devices implementations in an assembly.
        /// </summary>
        /// <param name="assembly">The project assembly, the solution assembly, or an other project/solution assembly.</param>
        /// <returns>The device implementations in a provided project or solution assembly.</returns>
        public static IEnumerable<Type> GetTypesFromAssembly(System.Reflection.Assembly assembly)
        {
            return ScanAssembly(assembly);
        }

        /// <summary>
        /// Gets all the device implementations in the application domain (includes all referenced project and solution assemblies).
        /// </summary>
        /// <returns>The device implementations in the entire solution.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "It's better to be a method that a property.")]
        public static IEnumerable<Type> GetTypesFromAllAssemblies()
        {
            // Until the domain has been scanned once, all its assemblies are scanned, also when
            // GetTypesFromAssembly has cached some. Assemblies queued by the load event are dropped
            // because the full domain scan covers them.
            if (!_allAssembliesScanned)
            {
                // The lock is shared with OnAssemblyLoad, which can add to the queue from another
                // thread during a load.
                lock (_assembliesToScan)
                {
                    _assembliesToScan.Clear();
                }

                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    ScanAssembly(assembly);
                }

                _allAssembliesScanned = true;
            }
            else
            {
                // The queue is copied and cleared under the lock, so scanning runs outside the
                // lock and loads during the scan queue up for the next call.
                List<System.Reflection.Assembly> newAssemblies = new List<System.Reflection.Assembly>();
                lock (_assembliesToScan)
                {
                    newAssemblies.AddRange(_assembliesToScan);
                    _assembliesToScan.Clear();
                }

                foreach (System.Reflection.Assembly assembly in newAssemblies)
                {
                    ScanAssembly(assembly);
                }
            }

            // Results are yielded lazily from the shared cache, so the caller sees every assembly
            // scanned so far, not only this call's.
            foreach (List<Type> deviceBindingListType in _deviceBindingTypes.Values)
            {
                foreach (Type deviceBindingType in deviceBindingListType)
                {
                    yield return deviceBindingType;
                }
            }
        }

        /// <summary>
        /// Handle the event that indicates a new assembly was loaded in the application domain.
        /// </summary>
        /// <param name="sender">AppDomain reference.</param>
        /// <param name="args">The new loaded assembly reference.</param>
        private static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            // Only queues the assembly. Scanning is deferred to the next GetTypesFromAllAssemblies
            // call.
            lock (_assembliesToScan)
            {
                _assembliesToScan.Add(args.LoadedAssembly);
            }
        }

        /// <summary>
        /// Search the device implementations in the provided assembly.
        /// </summary>
        /// <param name="assembly">The project/solution assembly.</param>
        /// <returns>The device implementations founded in the provided assembly.</returns>
        private static List<Type> ScanAssembly(System.Reflection.Assembly assembly)
        {
            // The full name is the cache key, so an assembly already scanned is returned from the
            // cache without calling GetTypes again.
            string assemblyName = assembly.FullName;
            if (!_deviceBindingTypes.ContainsKey(assemblyName))
            {
                Type ifaceType = typeof(IDeviceBinding);
                Type devBindAttrType = typeof(DeviceBindAttribute);
                Type devMatchAttrType = typeof(DeviceMatchAttribute);
                List<Type> deviceTypes = new List<Type>();
                // The list is registered before the scan, so the assembly is scanned once. Types
                // that cannot be loaded are skipped, and the others of the assembly are scanned.
                _deviceBindingTypes.Add(assemblyName, deviceTypes);

                IEnumerable<Type> types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(type => type != null);
                }

                foreach (Type type in types)
                {
                    // A type qualifies only as a concrete class implementing IDeviceBinding that
                    // carries either a DeviceBind or a DeviceMatch attribute, inherited ones
                    // included.
                    if (type.IsClass && !type.IsAbstract && ifaceType.IsAssignableFrom(type))
                    {
                        if (type.GetCustomAttributes(devBindAttrType, true).Any() || type.GetCustomAttributes(devMatchAttrType, true).Any())
                        {
                            deviceTypes.Add(type);
                        }
                    }
                }
            }

            return _deviceBindingTypes[assemblyName];
        }
    }
}
