using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Adds two more functions to the visibility manager
    /// </summary>
    [ReleasedInterface]
    public interface IVisibilityManager1 : IVisibilityManager
    {
        /// <summary>
        /// Per-object counterpart to Initialise; here the argument must implement
        /// IHasIsVisibleProperty rather than be any object.
        /// </summary>
        void AddObjectToManage(IHasIsVisibleProperty objectToManage);

        void RemoveObjectToManage(IHasIsVisibleProperty objectToManage);
    }
}
