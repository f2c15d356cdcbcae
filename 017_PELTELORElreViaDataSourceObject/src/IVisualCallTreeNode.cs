using System;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Interface to get information about Visu usage in a DataSource Create C-Code (Variables, Init Code, Const) from.
	/// </summary>
	public interface IVisualCallTreeNode
	{
        /// <summary>Gets the node name.</summary>
        string Name{ get;}
        /// <summary>Gets the number of child nodes.</summary>
        int ChildCount{ get;}
		/// <summary>Gets a child visu node at a specific index.</summary>
		/// <param name = "nIndex">The index of the child node.</param>
		/// <returns>A child visu node.</returns>
	    IVisualCallTreeNode GetChild(int nIndex);

        /// <summary>Gets or sets the parent node.</summary>
        IVisualCallTreeNode Parent { get; set;}

        /// <summary>Adds a node to the visu node collection.</summary>
        /// <param name = "node">The node to be added.</param>
	    void AddNode(IVisualCallTreeNode node);

        /// <summary>Removes a visu node from the collection.</summary>
        /// <param name = "node">The node to be removed.</param>
        void RemoveNode(IVisualCallTreeNode node);

        /// <summary>Removes all visu nodes from this collection.</summary>
        void RemoveAllNodes();

        /// <summary>Gets all child nodes as array.</summary>
        /// <returns>An array containing all child nodes.</returns>
		IVisualCallTreeNode[] GetNodes();

        /// <summary>If the visu for this node isn't used in any device, this node will remove itself from the visu collection.</summary>
        /// <param name = "dataSourceSelections">An array of all data source selections defined in all devices.</param>
        void Update(IDataSourceSelection[] dataSourceSelections);

        /// <summary>
        /// Adjusts the three path strings in place while the tree is walked; callers read them back
        /// through the ref parameters.
        /// </summary>
        void UpdateReplacementPath(ref string stVisu, ref string stName, ref string stReplacement);

        /// <summary>Counts the total possible FrameData and ReplacementInfos in this node and all child nodes.</summary>
        /// <param name = "nFrameData">The number of FrameData will be saved in this variable.</param>
        /// <param name = "nReplacementInfo">The number of ReplacementInfos will be saved in this variable.</param>
        void CountFrameData(ref int nFrameData, ref int nReplacementInfo);

	    /// <summary>Create C-Code to declare all datasource as constant structures.</summary>
		/// <param name="sbTemp">Save the generated code in the stringbuilder.</param>
        [Obsolete("Textual language model is no longer up to date. Use FillDeclarations instead")]
        void CreateDeclCode(System.Text.StringBuilder sbTemp);

        /// <summary>Create initialization code.</summary>
        /// <param name="sbTemp">Save the generated code in the stringbuilder.</param>
        [Obsolete("Textual language model is no longer up to date. Use FillImplementation instead")]
        void CreateBodyCode(System.Text.StringBuilder sbTemp);

        /// <summary>
        /// Replaces CreateDeclCode; appends this node's constant declarations to the shared list.
        /// </summary>
        void FillDeclarations (System.Collections.Generic.List<Variable> variables, LanguageModelHelper lmHelp);
        /// <summary>
        /// Replaces CreateBodyCode; appends this node's init statements to the given sequence.
        /// </summary>
        void FillImplementation (PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 result, LanguageModelHelper lmHelp);
    }
}
