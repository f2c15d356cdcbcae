using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Add two new functions to the interface.
    /// </summary>
    [ReleasedInterface]
    public interface IVisibilityModifier1 : IVisibilityModifier
    {
        /// <summary>
        /// Mirrors the add and remove methods of IVisibilityManager1, taking the same argument
        /// type.
        /// </summary>
        void AddObjectToManage(IHasIsVisibleProperty objectToManage);

        void RemoveObjectToManage(IHasIsVisibleProperty objectToManage);
    }
}
