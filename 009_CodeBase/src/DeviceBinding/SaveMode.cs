namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// Selects how a device binding is persisted: through the object manager or by first trying the
    /// editor.
    /// </summary>
    public enum SaveMode
    {
        UseObjectManager,
        TryUseEditor,
        TryUseEditorSave
    }
}
