// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectInformation
    {
        /// <summary>The "Project Profile" of the project's information; empty when it has none.</summary>
        public static string GetProfile(int projectHandle)
        {
            foreach (var objectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                if (SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid)?.Object is IProjectInfoObject projectInfo)
                {
                    return projectInfo.GetValue("Project Profile")?.ToString() ?? string.Empty;
                }
            }

            return string.Empty;
        }
    }
}
