// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CSourceCodeObject
{
    public interface ICSourceComponentManager2 : ICSourceComponentManager
    {
        void CleanAllProjectDynamicModules();

        void CleanAllApplicationDynamicModules(Guid guidApplication);
    }
}
