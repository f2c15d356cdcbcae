// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ComponentManager5 : ComponentManager
    {
        public ComponentManager5()
        {
        }
        public IProfileList ProfileList { get; set; }

        public string ActiveProfileName { get; set; }

        public object PlugInsFolder { get; set; }

        public bool DisableReferenceChecksDuringInstall { get; set; }

        public bool PermitUnresolvedAssembliesIfPresentInGAC { get; set; }

        public IFrame CreateInstance<T>(Guid engineFrame)
        {
            throw new NotImplementedException();
        }

        public void CreateSystemInstances(object arg0)
        {
            throw new NotImplementedException();
        }

        public void InitializePlugInCache(object arg0)
        {
            throw new NotImplementedException();
        }

        public PlugInInformation InstallPlugIn(string pluginPath)
        {
            throw new NotImplementedException();
        }
    }
}
