using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Interface for managing the drive's customization database (<see cref="ISoftParameterRepository"/>). To refresh the internal representation of the data, call Clear followed by Read. To write the changes, first make the changes and then call the Write method.
    /// </summary>
    [ReleasedInterface]
    public interface IDriveCustomization1 : IDriveCustomization
    {
        /// <summary>
        /// Traverse down the soft menu list and update each menu's ValidityMaskDictionary to agree with its parent's value.
        /// </summary>
        void RebuildMenuHierarchy();

        /// <summary>
        /// Traverse down the soft menu list starting at <paramref name="menuId"/> and update each soft menu's validity mask to agree with its parent's value.
        /// </summary>
        void RebuildMenuHierarchyForParent(int? menuId);
    }
}
