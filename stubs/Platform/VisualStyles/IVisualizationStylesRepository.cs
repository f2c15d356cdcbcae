// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IVisualizationStylesRepository
    {
        System.Collections.Generic.IList<object> Sources { get; }

        event System.EventHandler InstallationChanged;

        PELTELOR.ElreVia.VisualStyles.IVisualizationStyle InstallVisualizationStyle(object repoSource, string stFilePath);

        void UninstallVisualizationStyle(object repoSource, object stStyleDisplayName);

        PELTELOR.ElreVia.VisualStyles.IVisualizationStyle CreateVisualizationStyle(object extractedLocalPath);

        PELTELOR.ElreVia.VisualStyles.IVisualizationStyle FindStyle(string displayName, object mainRepos);
    }
}
