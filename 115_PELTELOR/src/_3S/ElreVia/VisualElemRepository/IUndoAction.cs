namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Finish closes an action; Undo and Redo return the object they affected.
    /// </summary>
    public interface IUndoAction
    {
        /// <summary>
        /// Undo the action
        /// </summary>
        /// <returns>object related to the action</returns>
        object Undo();

        /// <summary>
        /// Redo the action
        /// </summary>
        /// <returns>object related to the action</returns>
        object Redo();

        /// <summary>
        /// Finish the action
        /// </summary>
        void Finish();
    }
}
