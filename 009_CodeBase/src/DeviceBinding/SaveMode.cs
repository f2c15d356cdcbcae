namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// Selects how a device binding is persisted: through the object manager, by first trying the
    /// editor, or saved by its own editor.
    /// </summary>
    public enum SaveMode
    {
        UseObjectManager,
        TryUseEditor,
        TryUseEditorSave,
        ForceOwnSave,

        /// <summary>
        /// Updates the object that the open editor holds, as TryUseEditor does.
        /// </summary>
        Update = TryUseEditor,

        /// <summary>
        /// Writes the bindings through the open editor where there is one and saves each device,
        /// as TryUseEditorSave does (the import's save).
        /// </summary>
        FullSave = TryUseEditorSave,

        /// <summary>
        /// Saves through the object manager, as UseObjectManager does.
        /// </summary>
        Object = UseObjectManager
    }
}
