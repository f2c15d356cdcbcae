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

        public T Get<T>()
        {
            throw new NotImplementedException();
        }

    }
}
