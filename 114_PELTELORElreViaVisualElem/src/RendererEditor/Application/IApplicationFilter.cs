using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    /// <summary>
    /// Interface of an "ApplicationFilter".
    /// </summary>
    interface IApplicationFilter
    {
        /// <summary>
        /// Methode to check if an application can contain a mapping of a external tag for the given datasource.
        /// Currently the logic is if the datasource is provided within every appliacation of the visualization
        /// itself, than tags can be taken from the visual application, otherwise only from the global application.
        /// </summary>
        /// <param name="stApplication">The name of the application will be checked.</param>
        /// <param name="datasource">The datasource with the external tags.</param>
        /// <returns>true; stApplication contains a mapping; otherwise - false.</returns>
        bool IsRevelantApplication(string stApplication, IDataSourceObject datasource);
    }
}
