namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    /// <summary>
    /// Edit transaction in the style of IEditableObject: BeginEdit starts, CancelEdit discards,
    /// EndEdit commits. HasChanges tells whether anything is pending.
    /// </summary>
    public interface IEditableObjectCustom
    {
        /// <summary>
        /// Begins the edit.
        /// </summary>
        void BeginEdit();

        /// <summary>
        /// Cancels the edit.
        /// </summary>
        void CancelEdit();

        /// <summary>
        /// Ends the edit.
        /// </summary>
        void EndEdit();

        /// <summary>
        /// Gets a value indicating whether this instance has changes.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has changes; otherwise, <c>false</c>.
        /// </value>
        bool HasChanges { get; }
    }
}
