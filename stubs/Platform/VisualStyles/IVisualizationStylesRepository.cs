// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IVisualizationStylesRepository
    {
        IRepositorySources Sources { get; }

        event EventHandler InstallationChanged;

        IVisualizationStyle InstallVisualizationStyle(object repoSource, string stFilePath);

        void UninstallVisualizationStyle(object repoSource, object stStyleDisplayName);

        IVisualizationStyle CreateVisualizationStyle(object extractedLocalPath);

        IVisualizationStyle FindStyle(string displayName, object mainRepos);
    }
}
