// Stand-in for the drive maker's Evsatro.Devices library: the builder that finds the device (its
// shape controller) of a device's data, among the device definitions of the registered assemblies.
namespace Evsatro.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public static class DeviceBuilder
    {
        private static readonly List<Assembly> Assemblies = new List<Assembly> { typeof(DeviceBuilder).Assembly };

        public static void AddExternalAssembly(Assembly assembly)
        {
            if (!Assemblies.Contains(assembly))
            {
                Assemblies.Add(assembly);
            }
        }

        /// <summary>
        /// The device of a device's data is the class named as the data's class without its "Data"
        /// suffix (NX4000Data gives NX4000); null when no registered assembly holds it.
        /// </summary>
        public static object FindDevice(object deviceData)
        {
            if (deviceData == null)
            {
                return null;
            }

            var name = deviceData.GetType().Name;
            if (!name.EndsWith("Data", StringComparison.Ordinal))
            {
                return null;
            }

            name = name.Substring(0, name.Length - 4);
            var type = Assemblies.SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
            return type == null ? null : Activator.CreateInstance(type);
        }
    }
}
