// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjects
    {
        IProject[] Projects { get; }

        IProject PrimaryProject { get; }

        IProject GetProjectByHandle(object projectHandle);
        event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

        event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;

        IProject GetProjectByPath(string stFile);

        IProject OpenProject(string fileName, params Guid[] attributes);

        IProject ImportProject(string stPath, string stLibraryDestination, Guid converterFactoryGuid, Guid[] arg3);
        void ImportProject(string stPath, string stNewPath, object factoryGuid);

        void ImportProject(string stPath, string stNewPath, object factoryGuid, Guid primary, Guid providesLanguageModel);

        IProject CreateProject(string stProjectLocation, string stProjectName, Guid[] arg2);
        IProject OpenProject(string path);
        IProject OpenProject(string libpath, Guid primary, Guid providesLanguageModel);

        IProject CreateProject(string resolverProjRepoPath, string resolverProjPath, Guid primary, Guid providesLanguageModel);

        IProject OpenProject(string stLibPath, Guid primary, Guid providesLanguageModel, Guid readOnly);
    }
}
