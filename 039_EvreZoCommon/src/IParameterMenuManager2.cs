using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
    /// The ParameterMenu Manager manages the collection of IMenuItems.
	/// </summary>
    [ReleasedInterface]
    public interface IParameterMenuManager2 : IParameterMenuManager1
    {
        /// <summary>
        /// Marks the menu so that it is generated again.
        /// </summary>
        void SetReGenerateMenuFlag();
    }
}
