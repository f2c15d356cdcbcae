using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
    /// The EvreZo.ParameterChangeManager.
    /// This object is a service which enables a user to track all the parameters
    /// that have changed in an instance of ElreVia.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterChangeManager
    {
        /// <summary>
        /// A view over ChangedParametersInternal that the UI can bind to.
        /// </summary>
        CollectionViewSource ChangedParameters { get; }
        /// <summary>
        /// The collection that backs the changed parameters.
        /// </summary>
        ObservableCollection<IDataElementNode> ChangedParametersInternal { get; }

        /// <summary>
        /// Undoes the change for this datalement node.
        /// </summary>
        /// <param name="dataElementNode">The data element node.</param>
        void UndoChange(IDataElementNode dataElementNode);

        /// <summary>
        /// Resets the parameter changes. 
        /// Call this after committing the changes.
        /// </summary>
        void ResetParameterChanges();

        /// <summary>
        /// Initialises the changed parameters from the existing Softparams and Manual Params.
        /// </summary>
        void InitialiseChangedParameters();
    }
}
