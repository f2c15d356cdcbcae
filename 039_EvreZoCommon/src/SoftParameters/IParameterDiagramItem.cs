/*
 * A diagram item that shows one parameter, tied to a macro, identified by its tag and data element
 * node, with property change notification.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IParameterDiagramItem : IDiagramItem, IHasMacroId, INotifyPropertyChanged
    {
        long ParameterTag { get; set; }

        IDataElementNode Parameter { get; set; }
    }
}
