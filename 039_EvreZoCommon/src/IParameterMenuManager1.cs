using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
    /// The ParameterMenu Manager manages the collection of IMenuItems.
	/// </summary>
    [ReleasedInterface]
    public interface IParameterMenuManager1 : IParameterMenuManager
    {
        /// <summary>
        /// Creates a new menu item.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="parentId">The parent id.</param>
        /// <returns></returns>
        IMenuItem NewMenuItem(string name, int? parentId);

        /// <summary>
        /// Creates a new parameter menu item.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <param name="parameterTag">The parameter tag.</param>
        /// <returns></returns>
        IMenuItem NewParameterMenuItem(int? parentId, int parameterTag);

        /// <summary>
        /// Adds the menu item.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <returns></returns>
        bool AddMenuItem(IMenuItem menuItem);

        /// <summary>
        /// Removes the menu item.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <returns></returns>
        bool RemoveMenuItem(IMenuItem menuItem);
    }
}
