namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Editor positions of fields that no observation class names: the use of the observed
    /// expression by the comparing observations and the file limits of a database alarm storage.
    /// They follow the observation fields in the low byte of a position.
    /// </summary>
    internal static class EditorPositions
    {
        internal static class Unnamed
        {
            internal const EditorPosition WhenObservedExpressionIsUsed_Exists = (EditorPosition)10;
            internal const EditorPosition WhenObservedExpressionIsUsed_Greater = (EditorPosition)11;
            internal const EditorPosition WhenObservedExpressionIsUsed_GreaterOrEqual = (EditorPosition)12;
            internal const EditorPosition WhenObservedExpressionIsUsed_Equal = (EditorPosition)13;
            internal const EditorPosition WhenObservedExpressionIsUsed_LessOrEqual = (EditorPosition)14;
            internal const EditorPosition WhenObservedExpressionIsUsed_Less = (EditorPosition)15;
            internal const EditorPosition FileLimit_CountRecords = (EditorPosition)16;
            internal const EditorPosition FileLimit_StorageSize = (EditorPosition)17;
        }
    }

    /// <summary>
    /// Editor positions of the fields of an alarm group outside its alarm table.
    /// </summary>
    internal static class ErrorPositionDescriptor
    {
        internal const EditorPosition Deactivation = (EditorPosition)18;
    }
}
