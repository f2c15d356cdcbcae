// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectTemplate
    {
        public static PELTELOR.ElreVia.Core.ProjectTemplate CreateProjectTemplate(string stTemplate)
        {
            throw new System.NotImplementedException();
        }
        public PELTELOR.ElreVia.Core.IProject Execute(string stProjectName, string stProjectLocation)
        {
            throw new System.NotImplementedException();
        }
    }
}
