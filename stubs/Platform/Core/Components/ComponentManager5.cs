// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ComponentManager5 : PELTELOR.ElreVia.Core.Components.ComponentManager
    {
        public ComponentManager5()
        {
        }
        public PELTELOR.ElreVia.Core.Components.IProfileList ProfileList { get; set; }

        public string ActiveProfileName { get; set; }

        public object PlugInsFolder { get; set; }

        public bool DisableReferenceChecksDuringInstall { get; set; }

        public bool PermitUnresolvedAssembliesIfPresentInGAC { get; set; }

        public PELTELOR.ElreVia.Core.Views.IFrame CreateInstance<T>(System.Guid engineFrame)
        {
            throw new System.NotImplementedException();
        }

        public void CreateSystemInstances(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public void InitializePlugInCache(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.Components.PlugInInformation InstallPlugIn(string pluginPath)
        {
            throw new System.NotImplementedException();
        }
    }
}
