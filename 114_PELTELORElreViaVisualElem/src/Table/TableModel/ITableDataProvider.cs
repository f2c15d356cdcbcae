using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    /// <summary>
    /// Interface to be implemented when one needs to give a variable name(s) and a type to the
    /// model.
    /// </summary>
    internal interface ITableDataProvider : ITableModel
    {
        /// <summary>
        /// Sets the type for which the data is to be loaded
        /// </summary>
        /// <param name="type">The type for which the data is to be fetched</param>
        void SetType(IType type);

        /// <summary>
        /// Sets the visualization context. The defined application doesn't necessarily have to be
        /// the one in the context.
        /// </summary>
        /// <param name="context">Context wherein to load the data</param>
        void SetVisualizationContext(VisualizationContext context);

        /// <summary>
        /// Sets a variable name to the data provider. If the provider needs multiple variable names
        /// then it must return a comma-separated list of variable names
        /// </summary>
        /// <param name="aName">Variable name given by the user</param>
        void SetVariableName(string aName);
    }
}
