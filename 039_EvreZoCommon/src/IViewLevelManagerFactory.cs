/*
 * Gives access to a view level manager through a read-only property.
 */
using PELTELOR.ElreVia.Core.Components;


namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IViewLevelManagerFactory
    {
        IViewLevelManager ViewLevelManager { get; }
    }
}
