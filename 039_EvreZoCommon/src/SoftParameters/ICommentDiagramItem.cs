/*
 * A diagram item that carries a settable Comment string.
 */
using PELTELOR.ElreVia.Core.Components;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ICommentDiagramItem : INotifyPropertyChanged, IDiagramItem, IHasMacroId
	{
		string Comment { get; set; }
	}
}
