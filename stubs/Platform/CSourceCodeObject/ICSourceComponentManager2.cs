// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CSourceCodeObject
{
    public interface ICSourceComponentManager2 : PELTELOR.ElreVia.CSourceCodeObject.ICSourceComponentManager
    {
        void CleanAllProjectDynamicModules();

        void CleanAllApplicationDynamicModules(System.Guid guidApplication);
    }
}
