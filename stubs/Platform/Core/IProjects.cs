// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjects
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IProject> Projects { get; }

        PELTELOR.ElreVia.Core.IProject PrimaryProject { get; }

        PELTELOR.ElreVia.Core.IProject GetProjectByHandle(object projectHandle);
        event PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        event System.Action<PELTELOR.ElreVia.Core.IProject, PELTELOR.ElreVia.Core.IProject> AfterPrimaryProjectSwitched;

        event PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;

        PELTELOR.ElreVia.Core.IProject GetProjectByPath(string stFile);

        PELTELOR.ElreVia.Core.IProject OpenProject(string fileName, System.Guid[] readOnly);

        PELTELOR.ElreVia.Core.IProject ImportProject(string stPath, string stLibraryDestination, System.Guid converterFactoryGuid, System.Guid[] arg3);
        void ImportProject(string stPath, string stNewPath, object factoryGuid);

        void ImportProject(string stPath, string stNewPath, object factoryGuid, System.Guid primary, System.Guid providesLanguageModel);

        PELTELOR.ElreVia.Core.IProject CreateProject(string stProjectLocation, string stProjectName, System.Guid[] arg2);
        PELTELOR.ElreVia.Core.IProject OpenProject(string path);
        PELTELOR.ElreVia.Core.IProject OpenProject(string libpath, System.Guid primary, System.Guid providesLanguageModel);

        PELTELOR.ElreVia.Core.IProject CreateProject(string resolverProjRepoPath, string resolverProjPath, System.Guid primary, System.Guid providesLanguageModel);

        PELTELOR.ElreVia.Core.IProject OpenProject(string stLibPath, System.Guid primary, System.Guid providesLanguageModel, System.Guid readOnly);
    }
}
