using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
    /// The ParameterMenu Manager manages the collection of IMenuItems.
	/// </summary>
    [ReleasedInterface]
    public interface IParameterMenuManager
    {

        /// <summary>
        /// Every parameter menu item. TopLevelMenuItems holds those with a null parent id.
        /// </summary>
        List<IMenuItem> ParameterMenuItems { get; }

        // the top level menuitems will have a parentid of null.
        // this list is used by the Menu Item screen for the top level drop down list.
        List<IMenuItem> TopLevelMenuItems { get; }
    }
}
