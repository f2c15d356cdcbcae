/*
 * Builds and maintains the column configuration tree of a table visual element from a data array
 * variable. BuildTree evaluates the variable into a table model, empties the dynamic array of
 * column nodes, adds one child per column, and fills titles, variables, widths, alignment, row
 * count, array indices and the first row index. Each value is written both into the type node and
 * into the matching visual element member. When the same array variable is kept, preservable
 * column settings are found before the rebuild and merged back after it, and template nodes are
 * then synchronised from their subelements. Other entry points hide helper and template nodes in
 * the property tree, create template subelements for input configuration, and copy a selection
 * colour into every column template.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.Table.Merge;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem.Table.ComplexPropertyChangeListener;

namespace PELTELOR.ElreVia.VisualElem.Table
{
	/// <summary>
	/// Implements IButtonActionExecuter through Execute. Apart from the shared instance, every
	/// field is a static readonly name or default, so calls share no mutable state.
	/// </summary>
	internal sealed class TreeBuilder : IButtonActionExecuter
	{ 
		
		/// <summary>
		/// The constructor is private, so this property is the only way to obtain an instance; it
		/// is created on the first access and reused afterwards.
		/// </summary>
		internal static TreeBuilder Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new TreeBuilder();
				}
				return _instance;
			} 
		}

		private TreeBuilder() { }

		#region BuildTree
		///--------------------------------------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Finds the DynamicArrayNode hat belongs to the column configuration. Meaning it is referenced in the TableColumns attribute
		/// </summary>
		/// <param name="typeNodeColumnRoot">The type node column root.</param>
		/// <returns><see cref="IDynamicArrayNode"/> or <c>null</c> if not found</returns>
		///--------------------------------------------------------------------------------------------------------------------------------------------------------
		internal IDynamicArrayNode FindDynamicArrayNode(ITypeNode typeNodeColumnRoot)
		{
			// Returns the first node produced by enumerating the root that is an
			// IDynamicArrayNode. Later dynamic arrays are ignored, and null is returned when there
			// is none.
			IDynamicArrayNode result = null;
			foreach (ITypeNode typeNode in typeNodeColumnRoot)
			{
				if (typeNode is IDynamicArrayNode)
				{
					result = (IDynamicArrayNode)typeNode;
					break;
				}
			}
			return result;
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		/// Removes the tree which contains all column configurations.
		/// </summary>
		/// <param name="typeNodeColumnRoot">The type node column root.</param>
		/// <returns>Removed TypeNode</returns>
		//-----------------------------------------------------------------------------
		internal IDynamicArrayNode RemoveTree(ITypeNode typeNodeColumnRoot)
		{
			IDynamicArrayNode dynamicArray = FindDynamicArrayNode(typeNodeColumnRoot);
			if (dynamicArray != null)
			{
				// Removes child 0 over and over and re-reads ChildCount after each removal, so the
				// loop stops only once the array reports no children. The emptied node itself
				// stays in the tree and is returned so BuildTree can refill it.
				int iChildCount = dynamicArray.ChildCount;
				while (iChildCount > 0)
				{
					dynamicArray.RemoveChild(0);
					iChildCount = dynamicArray.ChildCount;
				}
			}
			return dynamicArray;
		}

		//----------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Replaces the specified offset <paramref name="nPositionOffset"/>
		/// with the specified length <paramref name="nLength"/>.
		/// </summary>
		/// <param name="nPositionOffset">The position offset.</param>
		/// <param name="nLength">The length.</param>
		/// <param name="stReplacement">The replacement.</param>
		/// <param name="typeNodeColumnRoot">The type node column root.</param>
		/// <param name="context">The context.</param>
		/// <param name="visualElemMemberProvider">The visual elem member provider.</param>
		//----------------------------------------------------------------------------------------------------------------
		internal void Replace(string stCurrVariable, int nPositionOffset, int nLength, string stReplacement, 
                              ITypeNode typeNodeColumnRoot, VisualizationContext context, IVisualElemMemberProvider visualElemMemberProvider)
		{
			// Splices the replacement into the current variable text, e.g. "PLC.arrA" with offset
			// 4, length 4 and replacement "arrB" gives "PLC.arrB". Offset plus length must lie
			// inside the string, or Remove throws ArgumentOutOfRangeException.
			string newVariable = stCurrVariable;
			newVariable = newVariable.Remove(nPositionOffset, nLength);
			newVariable = newVariable.Insert(nPositionOffset, stReplacement);

			ITableModel tableModel = DataVariableEvaluator.Instance.Evaluate(newVariable, context);
			// If the new text cannot be evaluated, the model of the current variable is used
			// instead. A data provider is renamed to the new text, so the titles and variables
			// written below carry the new name.
			if (tableModel == null)
			{
				tableModel = DataVariableEvaluator.Instance.Evaluate(stCurrVariable, context);
				if (tableModel is ITableDataProvider)
				{
					ITableDataProvider tableDataProvider = ((ITableDataProvider)tableModel);
					tableDataProvider.SetVariableName(newVariable);
				}
			}
			// Unlike BuildTree, no columns are removed or added here; only titles and column
			// variables are rewritten, and widths, alignment and templates stay as they were.
			IDynamicArrayNode dynamicArrayNode = FindDynamicArrayNode(typeNodeColumnRoot);
			
			SetVariableNames(dynamicArrayNode, visualElemMemberProvider, ATTRIBUTE_COLUMN_TITLE, tableModel);
			SetVariableNames(dynamicArrayNode, visualElemMemberProvider, ATTRIBUTE_COLUMN_VARIABLE, tableModel);
			// Stores the variable information in the array type member.
			// DeterminePreservableColumnConfiguration later reads this member as the old
			// information when the tree is rebuilt.
			DataVariableInformation dataVariableInformation = new DataVariableInformation(tableModel);
			dataVariableInformation.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(newVariable, context);
			IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(DataArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER, true, dataVariableInformation);
			if (member != null)
			{
				member.Value = dataVariableInformation;
			}
		}
		//-------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Builds the tree.
		/// </summary>
		/// <param name="sVariable">The variable.</param>
		/// <param name="typeNodeColumnRoot">root type node of the column configuration</param>
		/// <param name="context">context needed to fetch data array</param>
		/// <param name="visualElemMemberProvider">visual elem member provider</param>
		/// <param name="typeNodeTree">original type node tree of the object since type nodes of optimized description tree</param>
		/// <param name="bOmitColumnInitialisation">if <c>true</c> then the columns titles and actual variable names won't get initialised.</param>
		/// <param name="bSameArrayVariable">if <c>true</c> then an already existing column configuration that belongs to the same variable will be reused.<br />
		/// All invalid columns will be removed and new ones will be appended. Properties that did not need to change will get preserved.</param>
		/// <returns><c>true</c> if a configuration was built</returns>
		//-------------------------------------------------------------------------------------------------------------------------
		internal bool BuildTree(string sVariable, ITypeNode typeNodeColumnRoot, VisualizationContext context, 
                          IVisualElemMemberProvider visualElemMemberProvider, ITypeNodeTree typeNodeTree, bool bOmitColumnInitialisation, bool bSameArrayVariable)
		{
			bool bResultOk = true;
			
			string object_type;
			// The out string is filled by the evaluator and, on failure, is used as a format
			// string with the variable name as argument {0} for the error message.
			ITableModel tableModel = DataVariableEvaluator.Instance.Evaluate(sVariable, context, out object_type);
			if (tableModel == null)
			{
				bResultOk = false;
				string message = string.Format(object_type, sVariable);
				APEnvironment.MessageService.Error(message, string.Empty);
			}
			else
			{
				int columnCount = tableModel.GetColumnCount();
				int rowCount = tableModel.GetRowCount();
				IColumnAction[] preservableColumns = null;
				GenericVisualElem owner = null;
				// Preservable columns are only looked for when the caller keeps the same variable
				// and the provider is a GenericVisualElem. The lookup also clears the old
				// configuration, so it has to run before the tree is emptied below.
				if (bSameArrayVariable && visualElemMemberProvider is GenericVisualElem)
				{
					owner = (GenericVisualElem)visualElemMemberProvider;
					preservableColumns = DeterminePreservableColumnConfiguration(owner, sVariable, context, tableModel);
				}

				// Re-fetches the column root from the member provider by its CRC id, so the nodes
				// changed below are the ones the provider holds.
				typeNodeColumnRoot = (ITypeNode)visualElemMemberProvider.GetVisualElemMember(typeNodeColumnRoot.CRCIdNumber, string.Empty, false, null).Value;
				Debug.Assert(typeNodeColumnRoot != null, "typeNodeColumnRoot != null");
				
				// When no dynamic array exists under the root, nothing else is set, yet the method
				// still reports success.
				IDynamicArrayNode dynamicArrayNode = RemoveTree(typeNodeColumnRoot);

				// Setting Columns.NumColumns and Columns.Column[...] attributes
				if (dynamicArrayNode != null)
				{
					// Creates one column entry per model column. The helpers below find nodes by
					// attribute and index them from 0 up to columnCount - 1, so they rely on this
					// count.
					dynamicArrayNode.AddChildren(columnCount);
					// Runs even when initialisation is omitted, because it only fills template
					// texts that are still empty.
					SetDefaultTemplateFormatString(dynamicArrayNode, visualElemMemberProvider, tableModel);

					if (!bOmitColumnInitialisation)
					{
						// Title and column variable both receive the model's column name. Widths
						// start at DEFAULT_COLUMN_WIDTH and alignment at "HCENTER".
						SetVariableNames(dynamicArrayNode, visualElemMemberProvider, ATTRIBUTE_COLUMN_TITLE, tableModel);
						SetVariableNames(dynamicArrayNode, visualElemMemberProvider, ATTRIBUTE_COLUMN_VARIABLE, tableModel);
						SetBasicTypeNodeValue(dynamicArrayNode, visualElemMemberProvider, columnCount, ATTRIBUTE_COLUMN_WIDTH, DEFAULT_COLUMN_WIDTH);
						SetBasicTypeNodeValue(dynamicArrayNode, visualElemMemberProvider, columnCount, "ColumnAlignment", "HCENTER");
					}
					
					// Every column receives the same row count. Array indices count upward from
					// the model's first column index, e.g. a first index of 1 and three columns
					// gives 1, 2 and 3.
					SetBasicTypeNodeValue(dynamicArrayNode, visualElemMemberProvider, columnCount, "RowCount", rowCount);
					int iColIndex = tableModel.GetFirstColumnIndex();
					SetBasicTypeNodeValueIncrementing(dynamicArrayNode, visualElemMemberProvider, columnCount, "ArrayIndex", iColIndex);
					// The first row index goes into the top-level description tree and a member,
					// not into the column nodes.
					SetFirstRowIndex(visualElemMemberProvider, typeNodeTree, tableModel);
					DisableInvalidColumns(dynamicArrayNode, visualElemMemberProvider, columnCount, tableModel);

					if (owner != null && preservableColumns != null)
					{
						// Subelement keys are rewritten before the preserved settings are merged,
						// so that the merged values land under the rebuilt columns.
						Hashtable preservedSubelements = new Hashtable();
						ColumnConfigurationMerger.Instance.ChangeSubelementKeys(owner, preservableColumns);
						ColumnConfigurationMerger.Instance.MergeColumnConfiguration(owner, preservableColumns, preservedSubelements);
					}

					// Records the new array type and layout; the next rebuild compares against
					// this value to decide what can be preserved.
					DataVariableInformation dataVariableInformation = new DataVariableInformation(tableModel);
					dataVariableInformation.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(sVariable, context);
					IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(DataArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER, true, dataVariableInformation);
					if (member != null)
					{
						member.Value = dataVariableInformation;
					}
					
					// Merges again once the array type member holds the new information, even when
					// preservableColumns is null. Template nodes are then refreshed from the
					// owner's subelements or reset to defaults.
					if (owner != null)
					{
						Hashtable preservedSubelements = new Hashtable();
						ColumnConfigurationMerger.Instance.MergeColumnConfiguration(owner, preservableColumns, preservedSubelements);
						UpdateTemplateNodes(dynamicArrayNode, owner);
					}
				}
			}
			// False only when the variable could not be evaluated into a table model.
			return bResultOk;
		}

		//------------------------------------------------------------------------------------------
		/// <summary>
		/// Use <paramref name="tnt"/> to determine which types of columns have to be displayed.
		/// Therefore all types that are not used will get hidden.
		/// </summary>
		/// <param name="tnt">The tnt.</param>
		/// <param name="visualElemMemberProvider">The visual elem member provider.</param>
		//------------------------------------------------------------------------------------------
		public void HideNodes(ITypeNodeTree tnt, IVisualElemMemberProvider visualElemMemberProvider)
		{
			Debug.Assert(tnt != null, "tnt != null");
			Debug.Assert(visualElemMemberProvider != null, "visualElemMemberProvider != null");

            // Only top-level nodes carrying the TableColumns attribute are processed; all other
            // nodes keep their visibility.
            foreach (ITypeNode typeNode in tnt.TypeNodes)
            {
                if (typeNode.Attributes.HasAttribute("TableColumns"))
                {
                    // Template visibility follows each template's selection flag first. Unused
                    // template members and helper nodes are then hidden on top of that.
                    HideTemplateNodes(typeNode, visualElemMemberProvider);
                    HideDynamicArrayNodes(typeNode);

                    ITypeNode[] nodes = Utilities.FindTypeNodesByAttribute(typeNode, ATTRIBUTE_COLUMN_TEMPLATE);
                    for (int i = 0; i < nodes.Length; i++)
                    {
                        HideUnusedTemplateMembers(nodes[i]);
                    }

                    // Nodes marked with any of these attribute names are hidden, together with
                    // those handled by HideDynamicArrayNodes.
                    string[] keysToHide = { "FirstCell", "SecondCell", "ColumnTextVar" };
                    for (int i = 0; i < keysToHide.Length; i++)
                    {
                        nodes = Utilities.FindTypeNodesByAttribute(typeNode, keysToHide[i]);
                        if (nodes != null)
                        {
                            for (int j = 0; j < nodes.Length; j++)
                            {
                                Utilities.SetNodeVisible(nodes[j], false);
                            }
                        }
                    }

                    // The Visible attribute is compared with "false" after lower-casing, so
                    // "False" or "FALSE" also hides the node.
                    if (typeNode.Attributes.HasAttribute("Visible")
                        && "false".Equals(typeNode.Attributes.GetAttributeValue("Visible").ToLowerInvariant()))
                    {
                        Utilities.SetNodeVisible(typeNode, false);
                    }
                }
            }
		}
		#endregion[BuildTree]
		#region HideUnmarkedNodes
		
		/// <summary>
		/// Permanently hides unused template members and hides every node that carries one of the
		/// helper attributes below, including "ParentElement".
		/// </summary>
		private void HideDynamicArrayNodes(ITypeNode dynamicArrayNodeParent)
		{
			ITypeNode[] templateNodes = Utilities.FindTypeNodesByAttribute(dynamicArrayNodeParent, ATTRIBUTE_COLUMN_TEMPLATE);
			for (int i = 0; i < templateNodes.Length; i++)
			{
				HideUnusedTemplateMembers(templateNodes[i]);
			}

			string[] keysToHide = { "FirstCell", "SecondCell", "ColumnTextVar", "ParentElement" };
			for (int i = 0; i < keysToHide.Length; i++)
			{
				templateNodes = Utilities.FindTypeNodesByAttribute(dynamicArrayNodeParent, keysToHide[i]);
				if (templateNodes != null)
				{
					for (int j = 0; j < templateNodes.Length; j++)
					{
						Utilities.SetNodeVisible(templateNodes[j], false);
					}
				}
			}

		}
		#endregion[HideUnmarkedNodes]


		internal void SetTemplateVisible(ITypeNode templateSelectionNode, ITypeNode rootNode, bool bVisible)
		{
			// Rebuilds the template path from the column index in the selection node's path. For
			// example, "Columns.Column.[2].Flag" yields index text "2" and the path
			// "Columns.Column.[2].Template". Paths without COLUMNS_PREFIX are ignored.
			string completePath = templateSelectionNode.CompletePath;
			if (completePath != null && completePath.StartsWith(COLUMNS_PREFIX))
			{
				int iStart = COLUMNS_PREFIX.Length;
				int iEnd = completePath.IndexOf("]", iStart);
				string iIndex = completePath.Substring(iStart, iEnd - iStart);
				StringBuilder sb = new StringBuilder();
				sb.Append(COLUMNS_PREFIX).Append(iIndex).Append("].Template");
				completePath = sb.ToString();
                ITypeNode[] nodes = Utilities.FindTypeNodesByPath(rootNode, completePath);
                // Only the first node found for the path is shown or hidden, together with its
                // children.
                if (nodes != null && nodes.Length > 0 && nodes[0] != null)
                {
                    Utilities.SetNodeAndChildrenVisible(nodes[0], bVisible);
                }
			}
		}

        internal Hashtable InsertInputNodes(Hashtable htPropertyViewNodes, Guid visualizationObjectGuid, Hashtable htPrevMappings, GenericVisualElem caller)
        {
            // htPropertyViewNodes : contains all property nodes that have a template
            // htCreatedTemplates  : contains created template subelements
            Hashtable htCreatedTemplates = new Hashtable();
            // Collects the property view nodes whose type node key carries the ColumnTemplate
            // attribute. Keys that are not type nodes, or entries whose value is not a property
            // view node, are skipped. Hashtable enumeration has no defined order.
            int iSubElementCounter = 0;
            bool bCreatePackedNode;
            GenericVisualElem subElem = null;

            ITypeNode typeNodeTemplateSelection = null;
            IPropertyViewNode propertyViewNodeTemplateSelection = null;
            List<IPropertyViewNode> templateSelectionNodes = new List<IPropertyViewNode>();
            foreach (object o in htPropertyViewNodes.Keys)
            {
                if (o is ITypeNode)
                {
                    typeNodeTemplateSelection = (ITypeNode)o;
                    if (typeNodeTemplateSelection.Attributes.HasAttribute(ATTRIBUTE_COLUMN_TEMPLATE))
                    {
                        propertyViewNodeTemplateSelection = (htPropertyViewNodes[typeNodeTemplateSelection]) as IPropertyViewNode;
                        if (propertyViewNodeTemplateSelection != null)
                        {
                            templateSelectionNodes.Add(propertyViewNodeTemplateSelection);
                        }
                    }
                }
            }
            
            iSubElementCounter = 0;
            string stKey = null;
            foreach (IPropertyViewNode attributeTemplateNode in templateSelectionNodes)
            {
                // The key identifies the template subelement. Nodes without a key only produce a
                // warning and get no subelement.
                stKey = Utilities.GetKey(attributeTemplateNode);
                if (string.IsNullOrEmpty(stKey))
                {
                    APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, 
                                                            new VisualMessage(Severity.Warning, "Could not determine Identification for Property Nodes. Input configuration of table cells might cause problems afterwards!"));
                    continue;
                }

                // A subelement already mapped under the same key in htPrevMappings is reused;
                // otherwise, or when no mappings are given, a new one is created.
                if (htPrevMappings == null)
                {
                    bCreatePackedNode = true;
                }
                else
                {
                    subElem = (GenericVisualElem)htPrevMappings[stKey];
                    bCreatePackedNode = subElem == null;
                }

                if (bCreatePackedNode)
                {
                    subElem = CreateTemplateSubelement(visualizationObjectGuid, stKey);
                }
 
                // A key that occurs twice would make Hashtable.Add throw ArgumentException, so
                // keys are expected to be unique per call.
                if (subElem != null)
                {
                    htCreatedTemplates.Add(stKey, subElem);
                    if (attributeTemplateNode != null)
                    {
                        subElem.AddInputPropertyViewNodes(attributeTemplateNode, true, false);
                    }
                }

                ++iSubElementCounter;
            }
            return htCreatedTemplates;
        }

        internal GenericVisualElem CreateTemplateSubelement(Guid visualizationObjectGuid, string stKey)
        {
            GenericVisualElem resultElement = null;
            // The init data for this key supplies the type name and subelement kind that decide
            // which object InputUtilities creates.
            IVisualElemInitData2 initData = (IVisualElemInitData2)TableColumnTemplateInitData.GetInstance(visualizationObjectGuid, stKey);
            IVisualElem newObject = InputUtilities.GetObjectByType(initData.TypeName, initData.SubElementType.EnumValue, stKey, visualizationObjectGuid, true);

            // Objects that are not GenericVisualElem are dropped, and null is returned.
            if (newObject != null && newObject is GenericVisualElem)
            {
                resultElement = (GenericVisualElem)newObject;

                // make sure, AttributeTemplate nodes will be put within child nodes in property view
                resultElement.GetVisualElemMember(TEXT_VARIABLE_PATTERN, true, string.Empty);

                // The parent path is set to the key plus "." only while Init runs and is reset to
                // empty afterwards, so just the initialisation sees member paths prefixed by the
                // key.
                resultElement.SetParentPath(stKey + ".");
                resultElement.Init(initData);
                resultElement.SetParentPath(string.Empty);
            }
            return resultElement;
        }
        #region private auxiliary


		#region SetVisualElemMember
		///----------------------------------------------------------------------------------------------
		/// <summary>
		/// Sets the visual elem member.
		/// </summary>
		/// <param name="visualElemMemberProvider">The visual elem member provider.</param>
		/// <param name="typeNode">The type node.</param>
		/// <param name="value">The value.</param>
		///----------------------------------------------------------------------------------------------
		private void SetVisualElemMember(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object value)
		{
			// Looks the member up by CRC id and complete path, passing true and the value to the
			// lookup, then assigns the value to the member it returns.
			IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(typeNode.CRCIdNumber, typeNode.CompletePath, true, value);
			if (member != null)
			{
				member.Value = value;
			}
		}
		#endregion[SetVisualElemMember]

		#region SetColumnVariableValue
		///----------------------------------------------------------------------------------------------
		/// <summary>
		/// Sets the column variable value.
		/// </summary>
		/// <param name="dynamicArrayNode">The dynamic array node.</param>
		///<param name="visualElemMemberProvider">The visual elem member provider.</param>
		/// <param name="sVariable">The s variable.</param>
		/// <param name="iColIndex">Index of the col.</param>
		/// <param name="sVariableValue">The s variable value.</param>
		/// <returns>true if success, otherwise false.</returns>
		///----------------------------------------------------------------------------------------------
		private bool SetColumnVariableValue(IDynamicArrayNode dynamicArrayNode, IVisualElemMemberProvider visualElemMemberProvider, 
											string sVariable, int iColIndex, string sVariableValue)
		{
			bool bResult = false;
			IBasicTypeNode basicTypeNodeVariable = null;
			// sVariable is a format pattern whose {0} receives the column index to form the node
			// path. The result is true whenever a node is found, even if it is not a basic node
			// and nothing was written.
			string sPath = string.Format(sVariable, iColIndex);
			ITypeNode[] typeNodes = Utilities.FindTypeNodesByPath(dynamicArrayNode, sPath);
			if (typeNodes != null && typeNodes.Length > 0)
			{
				if (typeNodes[0] is IBasicTypeNode)
				{
					basicTypeNodeVariable = (IBasicTypeNode)typeNodes[0];
					SetColumnVariableValue(basicTypeNodeVariable, visualElemMemberProvider, sVariableValue);
				}
				bResult = true;
			}
			return bResult;
		}

		///----------------------------------------------------------------------------------------------
		/// <summary>
		/// Sets the column variable value.
		/// </summary>
		/// <param name="basicTypeNode">The basic type node.</param>
		///<param name="visualElemMemberProvider">The visual elem member provider.</param>
		/// <param name="sVariableValue">The s variable value.</param>
		///----------------------------------------------------------------------------------------------
		private void SetColumnVariableValue(IBasicTypeNode basicTypeNode, IVisualElemMemberProvider visualElemMemberProvider, string sVariableValue)
		{
			// Because non-empty values are left as they are, a rebuild does not overwrite a text
			// the user has already entered. Node and member are updated together; the member is
			// found by complete path.
			if (basicTypeNode.Value == null || (basicTypeNode.Value is string && ((string)basicTypeNode.Value).Length == 0))//only set if null or empty string
			{
				basicTypeNode.Value = sVariableValue;
				string path = basicTypeNode.CompletePath;
				IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(path, true, sVariableValue);
				if (member != null)
				{
					member.Value = sVariableValue;
				}
			}
		}
		#endregion[SetColumnVariableValue]

        private void SetDefaultTemplateFormatString(IDynamicArrayNode dynamicArrayNode, IVisualElemMemberProvider visualElemMemberProvider, ITableModel tableModel)
        {
            // Every column template's static text is given DEFAULT_FORMAT_STRING if it is still
            // empty.
            ITypeNode[] typeNodes = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].Template.m_StaticTexts.pstText");
            if (typeNodes != null)
            {
                for (int i = 0; i < typeNodes.Length; i++)
                {
                    if (typeNodes[i] is IBasicTypeNode)
                    {
                        SetColumnVariableValue((IBasicTypeNode)typeNodes[i], visualElemMemberProvider, DEFAULT_FORMAT_STRING);
                    }
                }
            }

            // The i-th text variable node found receives the name of model column i, so this
            // relies on the search returning columns in order.
            typeNodes = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].Template.m_pTextChanges..pVarText");
            string stColumnName = null;
            if (typeNodes != null)
            {
                for (int i = 0; i < typeNodes.Length; i++)
                {
                    if (typeNodes[i] is IBasicTypeNode)
                    {
                        stColumnName = tableModel.GetColumnName(i, true);
                        SetColumnVariableValue((IBasicTypeNode)typeNodes[i], visualElemMemberProvider, stColumnName);
                    }
                }
            }
        }


		#region HideTemplateNodes
		///-----------------------------------------------------------------------------------------------------
		/// <summary>
		/// Hides the template nodes.
		/// If a template node should be visible or not depends on the array property
		/// that is found by ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE.
		/// </summary>
		/// <param name="typeNodeColumnParent">The type node column parent as given from the object.</param>
		/// <param name="visualElemMemberProvider">The visual elem member provider.</param>
		///-----------------------------------------------------------------------------------------------------
		private void HideTemplateNodes(ITypeNode typeNodeColumnParent, IVisualElemMemberProvider visualElemMemberProvider)
		{
			// Selection nodes and templates are paired by position, and only when both lists have
			// the same length; otherwise no template visibility is changed.
			ITypeNode[] templateSelectionNodes = Utilities.FindTypeNodesByAttribute(typeNodeColumnParent, ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE);
			ITypeNode[] templates = Utilities.FindTypeNodesByAttribute(typeNodeColumnParent, ATTRIBUTE_COLUMN_TEMPLATE);
			IVisualElemMember member = null;
			bool bResultValue = false;
			if (templates != null && templateSelectionNodes != null && templateSelectionNodes.Length == templates.Length)
			{
				for (int i = 0; i < templates.Length; i++)
				{
					member = visualElemMemberProvider.GetVisualElemMember(templateSelectionNodes[i].CompletePath, true, false);
					bResultValue = false;
					// A missing member or a value that is not bool counts as false and hides the
					// template.
					if (member != null && member.Value != null && member.Value is bool)
					{
						bResultValue = (bool)member.Value;
					}
					Utilities.SetNodeAndChildrenVisible(templates[i], bResultValue);
				}
			}

			// Column cell nodes are always hidden, whatever the selection flags say.
			ITypeNode[] nodesToHide = Utilities.FindTypeNodesByAttribute(typeNodeColumnParent, ATTRIBUTE_COLUMN_CELLS);
			if (nodesToHide != null)
			{
				for (int i = 0; i < nodesToHide.Length; i++)
				{
					Utilities.SetNodeVisible(nodesToHide[i], false);
				}
			}
		}

		private void PermanentlyHideNode(ITypeNode node)
		{
			// Marks the node with the permanently invisible attribute and Visible "false", then
			// does the same for the whole subtree. Nodes whose attributes are not
			// TypeNodeAttributes are left alone, and their children are not visited.
			if (node.Attributes is TypeNodeAttributes)
			{
				TypeNodeAttributes attributes = node.Attributes as TypeNodeAttributes;
				attributes.AddAttribute(Utilities.ATTRIBUTE_PERMANENTLY_INVISIBLE, "true");
				attributes.AddAttribute("Visible", "false");
				for (int i = 0, iCount = node.ChildCount; i < iCount; i++)
				{
					this.PermanentlyHideNode(node.GetChild(i));
				}
			}
		}
		/// <summary>
		/// Hides template columns which won't have any effect on visualization.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <remarks>
		/// List of INVISIBLE_TEMPLATE_MEMBERS is used to determine them.
		/// </remarks>
		private void HideUnusedTemplateMembers(ITypeNode node)
		{
			// Matches on path suffix. A matching node is hidden permanently together with its
			// subtree and is not descended into further; any other node is searched recursively.
			string completePath = node.CompletePath;
			bool bNodeFound = false;
			for (int i = 0; !bNodeFound && i < INVISIBLE_TEMPLATE_MEMBERS.Length; i++)
			{
				if (completePath.EndsWith(INVISIBLE_TEMPLATE_MEMBERS[i]))
				{
					bNodeFound = true;
					break;
				}
			}

			if (bNodeFound)
			{
				PermanentlyHideNode(node);
			}
			else 
			{
				int itemCount = node.ChildCount;
				for (int i = 0; i < itemCount; i++)
				{
					HideUnusedTemplateMembers(node.GetChild(i));
				}
			}
		}

		#endregion[HideTemplateNodes]


        private void SetVariableNames(IDynamicArrayNode dynamicArrayNode, IVisualElemMemberProvider visualElemMemberProvider, string sAttributeName, ITableModel tableModel)
        {
            // Loops over the model's column count and indexes the found nodes by that count, so at
            // least one node per column with this attribute must exist, as built by AddChildren.
            int iColCount = tableModel.GetColumnCount();
            ITypeNode[] typeNodes = Utilities.FindTypeNodesByAttribute(dynamicArrayNode, sAttributeName);
            IStructuredTypeNode structuredTypeNode = null;
            ITypeNode typeNodeInStructuredType = null;
            IBasicTypeNode i18nBasicTypeNode = null;
            IVisualElemMember member = null;
            string stColName = null;

            for (int i = 0; i < iColCount; i++)
            {
                // A basic node takes the column name directly. A structured node with the I18n
                // attribute instead updates its first child, but only when that child is basic and
                // its path ends with "pstColumnTitle".
                if (typeNodes[i] is IBasicTypeNode)
                {
                    stColName = tableModel.GetColumnName(i, true);
                    ((IBasicTypeNode)typeNodes[i]).Value = stColName;
                    SetVisualElemMember(visualElemMemberProvider, typeNodes[i], stColName);
                }
                else if ((typeNodes[i] is IStructuredTypeNode) && typeNodes[i].Attributes.HasAttribute(ATTRIBUTE_I18N))
                {
                    structuredTypeNode = (IStructuredTypeNode)typeNodes[i];
                    if (structuredTypeNode.ChildCount > 0)
                    {
                        typeNodeInStructuredType = structuredTypeNode.GetChild(0);
                        if (typeNodeInStructuredType != null && typeNodeInStructuredType is IBasicTypeNode)
                        {
                            i18nBasicTypeNode = (IBasicTypeNode)typeNodeInStructuredType;
                            if (i18nBasicTypeNode.CompletePath.EndsWith("pstColumnTitle"))
                            {
                                stColName = tableModel.GetColumnName(i, true);
                                i18nBasicTypeNode.Value = stColName;
                                member = visualElemMemberProvider.GetVisualElemMember(i18nBasicTypeNode.CompletePath, true, stColName);
                                if (member != null)
                                {
                                    member.Value = stColName;
                                }
                            }
                        }
                    }
                }
            }
        }

		#region SetFirstRowIndex
		///------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Sets the first row index for optimized description tree and property nodes.
		/// </summary>
		/// <param name="visualElemMemberProvider">The visual elem member provider.</param>
		/// <param name="optimizedDescriptionTree">The optimized description tree.</param>
		/// <param name="myTableModel">The variable.</param>
        ///------------------------------------------------------------------------------------------------------
        private void SetFirstRowIndex(IVisualElemMemberProvider visualElemMemberProvider, ITypeNodeTree optimizedDescriptionTree, ITableModel myTableModel)
        {
            // The attribute name also serves as the member key, so the member and the tree node
            // receive the same first row index.
            IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(ATTRIBUTE_FIRST_ROW_INDEX, true, null);
            int value = myTableModel.GetFirstRowIndex();
            if (member != null)
            {
                member.Value = value;
            }
            bool bFound = false;
            int iIndex = 0;
            ITypeNode[] typeNodes = optimizedDescriptionTree.TypeNodes;
            if (typeNodes != null)
            {
                // The index only advances on a mismatch, so the loop ends on the first basic node
                // with the attribute. Any later matching nodes are not changed.
                while (!bFound && iIndex < typeNodes.Length)
                {
                    if (typeNodes[iIndex].Attributes.HasAttribute(ATTRIBUTE_FIRST_ROW_INDEX) && typeNodes[iIndex] is IBasicTypeNode)
                    {
                        bFound = true;
                        ((IBasicTypeNode)typeNodes[iIndex]).Value = value;
                        member = visualElemMemberProvider.GetVisualElemMember(typeNodes[iIndex].CRCIdNumber, typeNodes[iIndex].CompletePath, true, value);
                        if (member != null)
                        {
                            member.Value = value;
                        }
                    }
                    else
                    {
                        iIndex++;
                    }
                }
            }
        }
		#endregion[SetFirstRowIndex]

		#region SetBasicTypeNodeValue
		///---------------------------------------------------------------------------------------------
		/// <summary>
		/// Sets all basic type nodes that apply to the dynamic value,
		/// to equal the given value.
		/// </summary>
		/// <param name="dynamicArrayNode">The dynamic array node.</param>
		/// <param name="visualElemMemberProvider">The visual elem member provider.</param>
		/// <param name="stAttribute">The attribute.</param>
		/// <param name="value">The value.</param>
		///---------------------------------------------------------------------------------------------
		private void SetBasicTypeNodeValue(IDynamicArrayNode dynamicArrayNode, IVisualElemMemberProvider visualElemMemberProvider, int iColCount, string stAttribute, object value)
		{
			// The first iColCount nodes with the attribute all receive the same value; non-basic
			// nodes among them are skipped.
			ITypeNode[] typeNodes = Utilities.FindTypeNodesByAttribute(dynamicArrayNode, stAttribute);
			for (int i = 0; i < iColCount; i++)
			{
				if (typeNodes[i] is IBasicTypeNode)
				{
					((IBasicTypeNode)typeNodes[i]).Value = value;
					SetVisualElemMember(visualElemMemberProvider, typeNodes[i], value);
				}
			}
		}
		#endregion[SetBasicTypeNodeValue]
		#region SetBasicTypeNodeIncrementing
		///-------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Sets all basic type nodes that apply to the incrementing value.
		/// </summary>
		/// <param name="dynamicArrayNode">The dynamic array node.</param>
		/// <param name="visualElemMemberProvider">The visual elem member provider.</param>
		/// <param name="stAttribute">The attribute.</param>
		/// <param name="iValue">The value.</param>
		///-------------------------------------------------------------------------------------------------------------
		private void SetBasicTypeNodeValueIncrementing(IDynamicArrayNode dynamicArrayNode, IVisualElemMemberProvider visualElemMemberProvider, int iColCount, string stAttribute, int iValue)
		{
			// The counter advances only for basic nodes, so a skipped node uses no number. For
			// example, a start of 0 with basic, structured, basic gives 0 and 1.
			int index = iValue;
			ITypeNode[] typeNodes = Utilities.FindTypeNodesByAttribute(dynamicArrayNode, stAttribute);
			for (int i = 0; i < iColCount; i++)
			{
				if (typeNodes[i] is IBasicTypeNode)
				{
					((IBasicTypeNode)typeNodes[i]).Value = index;
					SetVisualElemMember(visualElemMemberProvider, typeNodes[i], index);
					index++;
				}
			}
		}
		#endregion[SetBasicTypeNodeIncrementing]

		#region DisableInvalidColumns
		///----------------------------------------------------------------------------------------------
		/// <summary>
		/// Sets AssignDest nodes according to underlying table model.
		/// </summary>
		/// <param name="dynamicArrayNode">The dynamic array node.</param>
		///<param name="visualElemMemberProvider">The visual elem member provider.</param>
		/// <param name="myTableModel">My table model.</param>
		///----------------------------------------------------------------------------------------------
		private void DisableInvalidColumns(IDynamicArrayNode dynamicArrayNode, IVisualElemMemberProvider visualElemMemberProvider, int iColCount, ITableModel myTableModel)
		{
			// For each column, only the first AssignDest node inside its configuration is touched,
			// and its member is set to true.
			ITypeNode[] configs = Utilities.FindTypeNodesByAttribute(dynamicArrayNode, "ColumnConfiguration");
			for (int i = 0; i < iColCount; i++)
			{
				bool bValue = true;
				ITypeNode[] invisibleDestinationNodes = Utilities.FindTypeNodesByAttribute(configs[i], "AssignDest");
				if (invisibleDestinationNodes != null && invisibleDestinationNodes.Length > 0)
				{
					this.SetVisualElemMember(visualElemMemberProvider, invisibleDestinationNodes[0], bValue);
				}
			}
		}
		#endregion[DisableInvalidColumns]

		#region My_ButtonActionExecuter
		public void Execute(ITypeNode typeNodeSource, ITypeNode typeNodeTarget, GenericVisualElem owner)
		{
			bool bResultOk = true;
			ITypeNode[] templateNodes = Utilities.FindTypeNodesByAttribute(typeNodeTarget, ATTRIBUTE_COLUMN_TEMPLATE);
			StringBuilder stBuilder = null;
			// When the owner's selection colour member holds a non-empty ArrayList, its first
			// entry is copied into the source node before the checks below.
			IVisualElemMember member = owner.GetVisualElemMember("m_SelectionConfiguration.dwSelectionColor");
			//copying selection color value from the arraylist to the basic type node value
            if (member != null && (typeNodeSource is IBasicTypeNode))
            {
                if (member.Value != null && member.Value is ArrayList)
                {
                    ArrayList alValue = (ArrayList)member.Value;
                    if (alValue.Count > 0)
                    {
                        ((IBasicTypeNode)typeNodeSource).Value = alValue[0];
                    }
                }
            }

			// Fails with an error message if the target has no column templates, or if no
			// selection colour value is available.
			if (bResultOk && (templateNodes == null || templateNodes.Length == 0))
			{
				string message = Strings.NoDataArray_Color_Error;
				APEnvironment.MessageService.Error(message, string.Empty);
				bResultOk = false;
			}
			if (bResultOk && (typeNodeSource is IBasicTypeNode && ((IBasicTypeNode)typeNodeSource).Value == null))
			{
				string message = Strings.NoSelectionColor_Color_Error;
				APEnvironment.MessageService.Error(message, string.Empty);
				bResultOk = false;
			}

			if (bResultOk)
			{
				ITypeNode[] matchingNodesInTemplate = null;
				object objSelectionValue = null;
                GenericVisualElem genericVisualElem = null;
				ArrayList aList = null;

				for (int i = 0; i < templateNodes.Length; i++)
				{
                    stBuilder = new StringBuilder();
					// The fill colour node is searched by this full column path, relative to each
					// template node.
					stBuilder.Append("Columns.Column.[").Append(i).Append("].Template.m_StaticColors.AlarmColors.dwFillColor");
					matchingNodesInTemplate = Utilities.FindTypeNodesByPath(templateNodes[i], stBuilder.ToString());
                    if (matchingNodesInTemplate != null && matchingNodesInTemplate.Length > 0)
                    {
                        if (matchingNodesInTemplate[0] is IBasicTypeNode)
                        {
                            objSelectionValue = ((IBasicTypeNode)typeNodeSource).Value;

                            if (owner != null)
                            {
                                stBuilder = new StringBuilder();
                                stBuilder.Append("Columns.Column.[").Append(i).Append("].Template");
                                // The matching template subelement is looked up on the owner under
                                // "Columns.Column.[i].Template".
                                genericVisualElem = owner.GetSubelement(stBuilder.ToString());
                                if (genericVisualElem != null)
                                {
                                    member = genericVisualElem.GetVisualElemMember(matchingNodesInTemplate[0].CRCIdNumber, string.Empty, true, objSelectionValue);
                                    if (member != null && member.Value != null)
                                    {
                                        // A one-entry ArrayList is refilled in place with the
                                        // colour, and a scalar member value is replaced. An
                                        // ArrayList with any other count is left unchanged.
                                        if (member.Value is ArrayList)
                                        {
                                            aList = (ArrayList)member.Value;
                                            if (1 == aList.Count)
                                            {
                                                aList.Clear();
                                                aList.Add(objSelectionValue);
                                            }
                                        }
                                        else
                                        {
                                            member.Value = objSelectionValue;
                                        }
                                    }
                                }
                            }
                            ((IBasicTypeNode)matchingNodesInTemplate[0]).Value = objSelectionValue;
                        }
                    }
				}
			}
		}
		#endregion[My_ButtonActionExecuter]

        #region Keeping changed columns

        /// <summary>
        /// Determines which columns may be preserved from a prior GenericVisualElem, if it existed.
        /// </summary>
        /// <param name="owner">The prior GenericVisualElem, if any.</param>
        /// <param name="sVariable">The variable name.</param>
        /// <param name="context">The visualization context.</param>
        /// <param name="tableModel">The column contents.</param>
        /// <returns>The only column configurations that may be preserved from it as is, else null.</returns>
        private IColumnAction[] DeterminePreservableColumnConfiguration(GenericVisualElem owner, string sVariable, VisualizationContext context, ITableModel tableModel)
        {
            // The new information is built from the table model and the variable's declaration so
            // the merger can compare it with the stored state.
            IColumnAction[] preservableColumns = null;
            DataVariableInformation newVariableInformation = new DataVariableInformation(tableModel);
            newVariableInformation.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(sVariable, context);

            DataVariableInformation oldVariableInformation = null;
            IVisualElemMember member = owner.GetVisualElemMember(DataArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER);
            // Without earlier variable information stored on the owner, nothing can be preserved
            // and null is returned.
            if (member != null && member.Value != null && member.Value is DataVariableInformation)
            {
                oldVariableInformation = (DataVariableInformation)member.Value;
                preservableColumns = ColumnConfigurationMerger.Instance.DeterminePreservableColumnConfiguration(owner, oldVariableInformation, newVariableInformation);
            }

            // When something is preservable, the old column configuration is cleared using the old
            // column count, so the rebuild starts from the preserved set only.
            if (preservableColumns != null && oldVariableInformation != null)
            {
                ColumnConfigurationMerger.Instance.ClearColumnConfiguration(owner, oldVariableInformation.ColumnCount);
            }
            return preservableColumns;
        }

        #endregion

        internal void UpdateTemplateNodes(ITypeNode typeNodeColumnRoot, GenericVisualElem genericVisualElem)
        {
            // Each template node's complete path is used as the subelement key. Templates without
            // a subelement are reset to defaults; the others copy their subelement's values.
            ITypeNode[] templateNodes = Utilities.FindTypeNodesByAttribute(typeNodeColumnRoot, ATTRIBUTE_COLUMN_TEMPLATE);
            string templatePath = null;
            GenericVisualElem subElement = null;
            for (int i = 0; i < templateNodes.Length; i++)
            {
                templatePath = templateNodes[i].CompletePath;
                subElement = genericVisualElem.GetSubelement(templatePath);
                if (subElement == null)
                {
                    this.ClearTemplateNode(templateNodes[i]);
                }
                else
                {
                    this.UpdateTemplateNode(templateNodes[i], subElement);
                }
            }
        }

        private void UpdateTemplateNode(ITypeNode typeNode, GenericVisualElem subElement)
        {
            // Only basic nodes take values, read from the subelement member with the same path. An
            // ArrayList value contributes its first entry; an empty list or a null value leaves
            // the node unchanged. Children are visited in every case.
            if (typeNode is IBasicTypeNode)
            {
                string completePath = typeNode.CompletePath;
                IVisualElemMember member = subElement.GetVisualElemMember(completePath);
                if (member != null && member.Value != null)
                {
                    IBasicTypeNode basicTypeNode = (IBasicTypeNode)typeNode;
                    if (member.Value is System.Collections.ArrayList)
                    {
                        ArrayList arrayList = (ArrayList)member.Value;
                        if (arrayList.Count > 0)
                        {
                            basicTypeNode.Value = arrayList[0];
                        }
                    }
                    else
                    {
                        basicTypeNode.Value = member.Value;
                    }
                }
            }

            int itemCount = typeNode.ChildCount;
            for (int i = 0; i < itemCount; i++)
            {
                this.UpdateTemplateNode(typeNode.GetChild(i), subElement);
            }
        }

        private void ClearTemplateNode(ITypeNode typeNode)
        {
            if (typeNode is IBasicTypeNode)
            {
                IBasicTypeNode basicTypeNode = (IBasicTypeNode)typeNode;
                // Null values stay null. Column format strings and text variables are skipped, so
                // the texts set by SetDefaultTemplateFormatString survive the reset.
                if (basicTypeNode.Value != null)
                {
                    bool bIsFormatString = typeNode.CompletePath.StartsWith("Columns.Column.[") && typeNode.CompletePath.EndsWith("].Template.m_StaticTexts.pstText");
                    bool bIsTextVariable = typeNode.CompletePath.StartsWith("Columns.Column.[") && typeNode.CompletePath.EndsWith("].Template.m_pTextChanges..pVarText");
                    if (!(bIsFormatString || bIsTextVariable))
                    {
                        // Both short and int values become an int 0. Other types take the named
                        // default, or keep their value when there is none.
                        if (basicTypeNode.Value is short || basicTypeNode.Value is int)
                        {
                            basicTypeNode.Value = 0;
                        }
                        else
                        {
                            object defaultValue = GetDefaultValue(basicTypeNode);
                            if (defaultValue != null)
                            {
                                basicTypeNode.Value = defaultValue;
                            }
                        }
                    }
                }
            }

            int itemCount = typeNode.ChildCount;
            for (int i = 0; i < itemCount; i++)
            {
                this.ClearTemplateNode(typeNode.GetChild(i));
            }
        }

        private object GetDefaultValue(IBasicTypeNode typeNode)
        {
            object defaultValue = null;
            // Defaults are chosen by node name only. Names not listed return null, which makes
            // ClearTemplateNode keep the current value.
            switch (typeNode.Name)
            {
                case "m_StaticType": defaultValue = "VISU_ST_RECTANGLE"; break;
                case "dwFrameColor": defaultValue = 0xff000000U; break;
                case "dwFillColor": defaultValue = 0xffffffffU; break;
                case "iLineWidth": defaultValue = 1; break;
                case "dwFillFlags": defaultValue = "BS_SOLID"; break;
                case "dwFrameFlags": defaultValue = "PS_SOLID"; break;
                case "HorizontalAlignment": defaultValue = "HCENTER"; break;
                case "VerticalAlignment": defaultValue = "VCENTER"; break;
                default:
                    // Font members are recognised by the parent's name, e.g. "Height" under "Font"
                    // gives 10, while "Height" under any other parent gives null.
                    ITypeNode parent = typeNode.Parent;
                    if (parent != null && "Font".Equals(parent.Name))
                    {
                        switch (typeNode.Name)
                        {
                            case "Name":        defaultValue = "Arial"; break;
                            case "Height":      defaultValue = 10; break;
                            case "Flags":       defaultValue = 0; break;
                            case "CharSet":     defaultValue = 0; break;
                            case "Color":       defaultValue = 0; break;
                        }
                    }

                    break;
            }
            return defaultValue;
        }

		#endregion[private auxiliary]
		#region Fields
		/// <summary>
		/// Member path requested on each new template subelement before Init, so the text variable
		/// nodes sit among its child nodes.
		/// </summary>
		internal static readonly string TEXT_VARIABLE_PATTERN = "m_pTextChanges..pVarText";

		/// <summary>
		/// Default width given to every column when BuildTree initialises columns.
		/// </summary>
		private static readonly int DEFAULT_COLUMN_WIDTH = 40;
		/// <summary>
		/// Default format text written into empty column templates.
		/// </summary>
		private static readonly string DEFAULT_FORMAT_STRING = "%s";

		/// <summary>
		/// Attribute that marks column template nodes; the node searches in this class use it to
		/// find the templates.
		/// </summary>
		private static readonly string ATTRIBUTE_COLUMN_TEMPLATE = "ColumnTemplate";
        /// <summary>
        /// Attribute of the flag nodes that decide whether the paired template is visible.
        /// </summary>
        public static readonly string ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE = "TemplateSelectionNode";
		private static readonly string ATTRIBUTE_COLUMN_TITLE = "ColumnTitle";
		private static readonly string ATTRIBUTE_COLUMN_WIDTH = "ColumnWidth";
		private static readonly string ATTRIBUTE_COLUMN_CELLS = "ColumnCells";

		private static readonly string ATTRIBUTE_COLUMN_VARIABLE = "ColumnVariable";
		/// <summary>
		/// Used both as a node attribute and as the member key in SetFirstRowIndex.
		/// </summary>
		private const string ATTRIBUTE_FIRST_ROW_INDEX = "FirstRowIndex";

		private static readonly string ATTRIBUTE_I18N = "I18n";
	
        /// <summary>
        /// Path suffixes of template members that HideUnusedTemplateMembers hides permanently.
        /// </summary>
        private static readonly string[] INVISIBLE_TEMPLATE_MEMBERS = { "m_StaticPosition", "m_StaticCenter", "m_pAbsoluteAnimation", "m_pRelativeAnimation" };
		/// <summary>
		/// Path prefix of column nodes. SetTemplateVisible uses it to read the column index;
		/// Execute and ClearTemplateNode write the same prefix out as a literal.
		/// </summary>
		private static readonly string COLUMNS_PREFIX = "Columns.Column.[";

        /// <summary>
        /// Set on the first access to Instance.
        /// </summary>
        private static TreeBuilder _instance = null;
		#endregion[Fields]
    }
}
