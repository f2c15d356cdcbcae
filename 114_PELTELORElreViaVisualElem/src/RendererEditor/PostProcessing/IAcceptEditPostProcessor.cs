namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
    /// <summary>
    /// Abstraction of procedures that need to be involved in AcceptEdits on the ITypeNodeTree of a GenericVisualElem
    /// </summary>
    internal interface IAcceptEditPostProcessor
    {
        /// <summary>
        /// Does the processing on the value of an accepted text edit
        /// </summary>
        /// <param name="selectionPrerequisites">The object specified at ITypeNodeRendererEditor.SelectionPrerequisites</param>
        /// <param name="value">The value accepted by the text edit</param>
        /// <remarks>The processes done in here make changes to the TypeNode and others. Do not write to the node from outside this method if this method
        /// has done any change. Write only the value given into the method as argument. Because both could target the same TypeNode this could lead
        /// to loss of data done in here.</remarks>
        void PostProcess(object selectionPrerequisites, object value);
    }
}
