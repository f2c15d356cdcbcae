// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.Core.Components
{
    public partial class ComponentManager
    {

        public bool Is64BitProcess { get; set; }

        public event EventHandler EffectiveCultureChanged;

        /// <summary>The culture the user interface runs in: the culture of the process until one is set.</summary>
        public CultureInfo EffectiveCulture { get; set; } = CultureInfo.CurrentUICulture;

        public void InstallInterfaceSatelliteAssembly(object extractedLocalPath, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void InstallGACAssembly(object extractedLocalPath)
        {
            throw new NotImplementedException();
        }

        public void UninstallPlugInSatelliteAssembly(PlugInName name, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void InstallPlugInSatelliteAssembly(object extractedLocalPath, PlugInName name, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public T GetInterface<T>(Guid projInfoProvider)
        {
            throw new NotImplementedException();
        }

        /// <summary>The one instance of T: its system instance, else the one the class holds as its static Singleton.</summary>
        public T Get<T>()
        {
            object instance = FindSystemInstance(typeof(T).FullName, true);
            System.Reflection.PropertyInfo singleton = typeof(T).GetProperty("Singleton", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            return (T)(instance ?? (singleton != null ? singleton.GetValue(null, null) : null));
        }

    }
}
