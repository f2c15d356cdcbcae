using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Interface for containers in the toolbox.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterListDiagramItem1 : IParameterListDiagramItem
    {
        /// <summary>
        /// Children in the ISoftMenuNew model, used in place of the ISoftMenu collections.
        /// </summary>
        ObservableCollection<ISoftMenuNew> MenuChildren { get; }

        /// <summary>
        /// Hides the base ParentMenu with the ISoftMenuNew type; callers through the base interface
        /// see the older property.
        /// </summary>
        new ISoftMenuNew ParentMenu { get; set; }
    }
}
