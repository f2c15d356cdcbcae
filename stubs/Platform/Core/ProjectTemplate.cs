// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectTemplate
    {
        public static ProjectTemplate CreateProjectTemplate(string stTemplate)
        {
            throw new NotImplementedException();
        }
        public IProject Execute(string stProjectName, string stProjectLocation)
        {
            throw new NotImplementedException();
        }
    }
}
