/*
 * Reads two facts about a project through the object manager: the name of its active application,
 * and whether its project-info profile is one of the machine profiles listed in Oem.Profiles.
 */
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using static CodeBase.Customization.Oem;
using CodeBase.Extensions;
using CodeBase.Guids;
using AP = PELTELOR.ElreVia.Core.SystemInstances;

namespace CodeBase.Helper
{
    public static class ProjectHelper
    {
        /// <summary>
        /// Returns null when the handle matches no project, or when the project's active
        /// application object does not exist.
        /// </summary>
        public static string GetApplicationName( int projectHandle )
        {
            IProject project = AP.Engine.Projects.GetProjectByHandle( projectHandle );

            if( project != null && AP.ObjectMgr.ExistsObject( projectHandle, project.ActiveApplication ) )
            {
                return AP.ObjectMgr.GetMetaObjectStub( projectHandle, project.ActiveApplication ).Name;
            }

            return null;
        }

        public static bool IsMachineProfile( int projectHandle )
        {
            // Both the project and its project-info object must exist; otherwise the result is
            // false without reading anything.
            if( AP.ObjectMgr.ExistsProject( projectHandle ) && AP.ObjectMgr.ExistsObject( projectHandle, ObjectGuids.ProjectInfoObjectGuid ) )
            {
                var projectInfo      = AP.ObjectMgr.GetObjectToRead( projectHandle, ObjectGuids.ProjectInfoObjectGuid ).Object as IProjectInfoObject;
                var projectInfoValue = projectInfo.GetValue( "Project Profile" );
                // The profile value is read under the key "Project Profile" and compared as a
                // string; a null value makes ToString throw.
                string profileName = projectInfoValue.ToString();

                return Profiles.MachineProfiles.Contains( profileName );
            }

            return false;
        }
    }
}
