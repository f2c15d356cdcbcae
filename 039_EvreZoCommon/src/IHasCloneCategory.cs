using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
	/// <summary>
	/// The IHasCloneCategory.
	/// </summary>
    [ReleasedInterface]
    public interface IHasCloneCategory
    {
        /// <summary>
        /// Gets the clone category.
        /// </summary>
        /// <value>The clone category.</value>
        CloneCategory CloneCategory { get; }
    }
}
