/*
 * Answers layout and configuration questions for a table visual element by walking the type-node
 * tree held in its "Columns" member. Initialize must run first, because every query reads the
 * element it stores. Column queries expect the tree to look the same way: the member value's first
 * child is a dynamic array, and each structured child of that array is one column. Whether a
 * column is selected comes from a nested node marked AssignDest, or from the column's
 * ConfigurationDefault attribute when that node's value is null. The two singleton classes at the
 * end describe column template sub-elements: their instance name, owning object and a rectangle
 * static type.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;

using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElem.Table
{
   [TypeGuid("{7BCF1132-711F-4482-B2EE-8362AFE0CA49}")]
   public sealed class TableComplexElementDelegate : ITableComplexElementDelegate4
   {
      #region Fields

      /// <summary>
      /// Element whose members every query reads. Only Initialize sets it, so calling anything else
      /// first leaves nothing to read.
      /// </summary>
      private IVisualElem _visuElem;

      #endregion // Fields

      #region ITableComplexElementDelegate Members

      /// <summary>
      /// Replacing the element later redirects all later queries, because nothing else is cached.
      /// </summary>
      public void Initialize(IVisualElem visualElem)
      {
         _visuElem = visualElem;
      }

      /// <summary>
      /// Counts selected columns, not array entries. For example, four column structs whose
      /// AssignDest values are true, false, null with ConfigurationDefault "true", and true give 3.
      /// Array children that are not structured nodes are skipped. The result is 0 when Columns has
      /// no child or its first child is not a dynamic array.
      /// </summary>
      public int GetColumnCount()
      {
         int iCount = 0;
         IVisualElemMember member = _visuElem.GetVisualElemMember("Columns");
         ITypeNode rootNode = member.Value as ITypeNode;

         if (rootNode != null)
         {
            if (rootNode.ChildCount > 0)
            {
               // Only the first child of the Columns node is expected to hold the column array.
               rootNode = rootNode.GetChild(0);

               // search child of type DynamicArrayNode
               if ((rootNode != null) && (rootNode is IDynamicArrayNode))
               {
                  IDynamicArrayNode arrayNode = (IDynamicArrayNode) rootNode;

                  int iCountToCheck = arrayNode.ChildCount;

                  IStructuredTypeNode structuredNode = null;
                  for (int i = 0; i < iCountToCheck; i++)
                  {
                     rootNode = arrayNode.GetChild(i);

                     if ((rootNode != null) && (rootNode is IStructuredTypeNode))
                     {
                        structuredNode = (IStructuredTypeNode) rootNode;
                        if (IsColumnNodeSelected(structuredNode))
                        {
                           iCount++;
                        }
                     }
                  }
               }
            }
         }

         return iCount;
      }

      /// <summary>
      /// Worked example: height 200, row height 20 and a column header shown give (200 - 20) / 20 =
      /// 9 rows. One is added, making 10, and the result is then capped by GetRowCount, so a
      /// configured row count of 8 yields 8.
      /// </summary>
      public int GetVisibleRowCount()
      {
         int iCount = 0;

         int iRowHeight = GetVisualElemMemberIntValue(VisuGeneratedKeys.TablePropertyName_RowHeight, 20);
         bool bHasColumnHeader = IsShowColumnHeader();

         if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
         {
            if (_visuElem.ElementName == VisuElemNames.ElementName_ComboBoxTable)
            {
               int v = GetVisualElemMemberIntValue(VisuGeneratedKeys.VM_Path_m_iVisibleRows, 5);
               ++v;
               return v;
            }
         }
         int iHeight = GetVisualElemMemberIntValue(VisuGeneratedKeys.VM_Path_m_StaticPosition_iHeight, 1);

         if (bHasColumnHeader)
         {
            iHeight -= iRowHeight;
         }

         // Integer division drops a partly visible row: 190 / 20 gives 9.
         int iRowsPossibleVisibleToUser = iHeight / iRowHeight;

         //the row out of the visible area of the table is also to be considered for
         //generating the data structures. so we increment the possiblevisiblerows
         //with 1

         iRowsPossibleVisibleToUser++;

         // Caps the count so a tall table with few configured rows never reports more rows than
         // exist. A row count of 0 makes the whole result 0.
         int iMaximumRowsPossibleWithinTable = GetRowCount();
         iCount = Math.Min(iRowsPossibleVisibleToUser, iMaximumRowsPossibleWithinTable);

         return iCount;
      }


      /// <summary>
      /// Depth-first search under the column, the column itself included. Returns null when no
      /// ColumnTemplate mark is found or the marked node is not a structured node.
      /// </summary>
      public IStructuredTypeNode GetTemplateNode(ITypeNode columnNode)
      {
         IStructuredTypeNode templateNode = null;

         // find node that has the attribute 'ColumnTemplate'
         ITypeNode foundNode = FindNodeByAttribute(columnNode, VisuGeneratedKeys.TableColumnDefinition_MarkNode_ColumnTemplate);
         if ((foundNode != null) && (foundNode is IStructuredTypeNode))
            templateNode = (IStructuredTypeNode) foundNode;

         return templateNode;
      }

      /// <summary>
      /// Hashes the path with the shared CRC-32 helper, so equal paths always give equal ids.
      /// </summary>
      public long CalculateCRCId(string stPath)
      {
         return Utilities.CalculateCrc32(stPath);
      }

      /// <summary>
      /// Returns the index of the first selected column strictly after the given index; passing -1
      /// finds the first selected column. With selected columns at 0, 2 and 3 out of 4, passing 0
      /// gives 2, and passing 3 gives 4, the child count, meaning none. Unlike GetColumnCount, the
      /// Columns value must be a structured node here, otherwise the result is 0.
      /// </summary>
      public int GetNextSelectedColumnIndex(int iCurSelectedColumnIndex)
      {
         IVisualElemMember member = _visuElem.GetVisualElemMember("Columns");

         IStructuredTypeNode columns = null;
         ITypeNode node = null;
         IDynamicArrayNode arrayNode = null;

         // columns
         if ((member != null) && (member.Value != null) && (member.Value is IStructuredTypeNode))
         {
            columns = (IStructuredTypeNode) member.Value;

            if (columns.ChildCount > 0)
            {
               node = columns.GetChild(0);
            }

            if ((node != null) && (node is IDynamicArrayNode))
               arrayNode = (IDynamicArrayNode) node;
         }

         int iIndex = 0;

         if (arrayNode != null)
         {
            int iChildCount = arrayNode.ChildCount;

            bool bFound = false;
            // On a match the index is not incremented, so it points at the found column. Otherwise
            // it ends equal to the child count.
            while (!bFound && (iIndex < iChildCount))
            {
               node = arrayNode.GetChild(iIndex);

               if ((node != null) && (node is IStructuredTypeNode))
               {
                  columns = (IStructuredTypeNode)node;
                  bFound = ((iIndex > iCurSelectedColumnIndex) && (IsColumnNodeSelected(columns)));
               }

               if (!bFound)
               {
                  ++iIndex;
               }
            }
         }

         return iIndex;
      }

      /// <summary>
      /// Accepts member values boxed as short or int. A missing member, a null value or any other
      /// type returns the default unchanged.
      /// </summary>
      public int GetVisualElemMemberIntValue(string sMember, int iDefaultValue)
      {
         int iValue = iDefaultValue;

         IVisualElemMember member = _visuElem.GetVisualElemMember(sMember);
         if ((member != null) && (member.Value != null))
         {
            if (member.Value is short)
            {
               iValue = (short)member.Value;
            }
            else if (member.Value is int)
            {
               iValue = (int)member.Value;
            }
         }

         return iValue;
      }

      /// <summary>
      /// Forwards with a null visual object, which the three-argument overload does not use.
      /// </summary>
      public bool ContainsTokenInString(string stOrg, string stToken)
      {
         return ContainsTokenInString(stOrg, stToken, null);
      }

      public string ReplaceTokenInString(string stOrg, string stToReplace, string stReplacement)
      {
         return APEnvironment.TokenBasedReplacer.ReplaceTokenInString(stOrg, stToReplace, stReplacement);
      }

      #endregion // ITableComplexElementDelegate Members

      #region Private Helper Methods

      /// <summary>
      /// False when the member is missing or its value is not a bool.
      /// </summary>
      private bool IsShowColumnHeader()
      {
         bool bShow = false;

         IVisualElemMember member = _visuElem.GetVisualElemMember(VisuGeneratedKeys.TablePropertyName_ShowColumnHeader);
         if ((member != null) && (member.Value is bool))
         {
            bShow = (bool)member.Value;
         }

         return bShow;
      }

      /// <summary>
      /// Reads the row count from the first column only: the first child, in order, that carries
      /// the RowCount mark. Its value must be a boxed short. Anything else, or no marked child,
      /// gives 0.
      /// </summary>
      private int GetRowCount()
      {
         int iCount = 0;

         IVisualElemMember member = _visuElem.GetVisualElemMember("Columns");
         ITypeNode node = member.Value as ITypeNode;

         if (node != null)
         {
            if (node.ChildCount > 0)
            {
               node = node.GetChild(0);

               // search child of type DynamicArrayNode
               if ((node != null) && (node is IDynamicArrayNode))
               {
                  IDynamicArrayNode arrayNode = node as IDynamicArrayNode;
                  if ((arrayNode != null) && (arrayNode.ChildCount > 0))
                  {
                     node = arrayNode.GetChild(0);

                     if ((node != null) && (node is IStructuredTypeNode))
                     {
                        IStructuredTypeNode structuredNode = node as IStructuredTypeNode;

                        bool bFound = false;
                        int i = 0;
                        int iChildCount = structuredNode.ChildCount;

                        while (!bFound && (i < iChildCount))
                        {
                           node = structuredNode.GetChild(i);

                           if ((node != null) && (node.Attributes.HasAttribute(VisuGeneratedKeys.TableColumnDefinition_MarkNode_RowCount)))
                           {
                              bFound = true;
                           }
                           else
                           {
                              i++;
                           }
                        }

                        if (bFound && (node is IBasicTypeNode))
                        {
                           IBasicTypeNode basicNode = node as IBasicTypeNode;
                           if ((basicNode.Value != null) && (basicNode.Value is short))
                           {
                              iCount = (short)basicNode.Value;
                           }
                        }
                     }
                  }
               }
            }
         }

         return iCount;
      }

      /// <summary>
      /// A column with no AssignDest node, or with a non-bool value there, is never selected, and
      /// in those cases the default is ignored. The ConfigurationDefault attribute is used only
      /// when the AssignDest value is null.
      /// </summary>
      private bool IsColumnNodeSelected(IStructuredTypeNode columnNode)
      {
         ITypeNode node = null;
         IBasicTypeNode basicNode = null;

         bool bSelected = false;
         bool bVariantDefault = false;

         // get default value
         if (columnNode.Attributes.HasAttribute(VisuGeneratedKeys.TableColumnDefinition_MarkNode_ConfigurationDefault))
         {
            // Lower-casing makes "True" and "TRUE" count as true. Any other text counts as false.
            bVariantDefault = "true".Equals(columnNode.Attributes.GetAttributeValue(VisuGeneratedKeys.TableColumnDefinition_MarkNode_ConfigurationDefault).ToLowerInvariant());
         }

         // get current value
         node = FindNodeByAttribute(columnNode, VisuGeneratedKeys.TableColumnDefinition_MarkNode_AssignDest);
         if ((node != null) && (node is IBasicTypeNode))
         {
            basicNode = (IBasicTypeNode)node;

            if (basicNode.Value == null)
            {
               bSelected = bVariantDefault;
            }
            else
            {
               if (basicNode.Value is bool)
               {
                  bSelected = (bool)basicNode.Value;
               }
            }
         }

         return bSelected;
      }

      /// <summary>
      /// Pre-order depth-first search: a node is tested before its children, and the first match in
      /// child order wins. A null start node gives null.
      /// </summary>
      private ITypeNode FindNodeByAttribute(ITypeNode node, string sAttribute)
      {
         ITypeNode foundNode = null;

         if (node != null)
         {
            if (node.Attributes.HasAttribute(sAttribute))
            {
               foundNode = node;
            }
            else
            {
               int iChildCount = node.ChildCount;
               int i = 0;
               bool bFound = false;
               ITypeNode child = null;

               while (!bFound && (i < iChildCount))
               {
                  child = node.GetChild(i);

                  if (child != null)
                  {
                     // foundNode is still null whenever the loop continues, so a null child leaves
                     // it null and the search moves on.
                     foundNode = FindNodeByAttribute(child, sAttribute);
                  }

                  if (foundNode == null)
                  {
                     i++;
                  }
                  else
                  {
                     bFound = true;
                  }
               }
            }
         }
         return foundNode;
      }

      /// <summary>
      /// Reads the flag by member path. Index 2 gives "Columns.Column.[2].UseTemplate". A value
      /// that is not a bool gives false.
      /// </summary>
      public bool IsTemplateSelected(int iColIndex)
      {
         var vmUseTemplate = _visuElem.GetVisualElemMember(String.Format("Columns.Column.[{0}].UseTemplate", iColIndex));
         if (vmUseTemplate.Value is bool)
            return (bool)vmUseTemplate.Value;
         return false;
      }


      /// <summary>
      /// The template node is looked up through the delegate passed in, not through this instance.
      /// initParams must implement IComplexElementCallInitializeParameters, or the cast throws
      /// InvalidCastException. The collector fills the two arrays by reference, and they are handed
      /// back as plain objects.
      /// </summary>
      public void CollectAssignments(ITypeNode columnRootNode, int iColIndex, out object initializeAssignments, out object updateAssignments, object initParams, ITableComplexElementDelegate tableComplexElementDelegate)
      {
         ITypeNode columnNode = columnRootNode.GetChild(iColIndex);
         ITypeNode templateNode = tableComplexElementDelegate.GetTemplateNode(columnNode);

         var _initParams = (IComplexElementCallInitializeParameters)initParams;

         IAssignment[] initAssignments = null;
         IUpdateAssignment[] updAssignments = null;

         _initParams.TypeNodeCollector.CollectAssignments(templateNode, _initParams.TopLevelPosition, ref initAssignments, ref updAssignments);
         initializeAssignments = initAssignments;
         updateAssignments = updAssignments;

      }

      public bool ContainsTokenInString(string stOrg, string stToken, object visualObject)
      {
         return APEnvironment.TokenBasedReplacer.ContainsTokenInString(stOrg, stToken);
      }

      public string GetResolvedIndexExpression(PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments expression, string stCurrRowIndex, object visualObject)
      {
         // A null expression yields null, which the overload below reads as "no replacement".
         if (expression == null)
            return null;

         var retVal = expression.GetVariableName();

         // Puts the row index text in place of the INDEX token in the variable name.
         var replacedIndex = ReplaceTokenInString(retVal, "INDEX", stCurrRowIndex);
         // Returning null when nothing changed tells callers that the name held no INDEX token.
         if (retVal.Equals(replacedIndex))
            return null;

         return replacedIndex;
      }

      /// <summary>
      /// Builds a new argument object from the resolved name through the factory only when a
      /// replacement happened. Otherwise the original expression comes back with the flag false.
      /// </summary>
      public PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments GetResolvedIndexExpression(PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments expression, string stCurrRowIndex, PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArgumentsFactory onlineVarRefCreateArgumentsFactory, object visualObject, out bool bReplacementPerformed)
      {
         var resolvedIndexExpression = GetResolvedIndexExpression(expression, stCurrRowIndex, visualObject);
         bReplacementPerformed = resolvedIndexExpression != null;

         if (bReplacementPerformed)
            expression = onlineVarRefCreateArgumentsFactory.CreateInstance(resolvedIndexExpression);

         return expression;
      }

      /// <summary>
      /// True only if all four checks pass in order: the compiler version flag is set, an active
      /// profile exists, it implements IVisualizationProfile3, and its language model version info
      /// passes GE(2, 0).
      /// </summary>
      public bool IsGEV3_4_4_0()
      {
         if (! CompilerVersions.GE_V34_4)
            return false;
         if (APEnvironment.VisualProfileMgr.ActiveProfile == null)
            return false;
         
         var activeProfile = APEnvironment.VisualProfileMgr.ActiveProfile;

         var activeProfile2 = activeProfile as IVisualizationProfile3;
         if (activeProfile2 == null)
            return false;

         if (activeProfile2.ProfileInfo2.LanguageModelVersionInfo.GE(2, 0))
            return true;

         return false;
      }

      public string GetVariableDeclarationInfo(string sVariable, int iProjectHandleVisualization, Guid gdVisualization, Guid gdApplication, Guid gdLanguageModelContext)
      {
         // Bundles the four identifiers into a context for the shared evaluator instance.
         var context = new VisualizationContext(iProjectHandleVisualization, gdVisualization, gdApplication, gdLanguageModelContext);
         return DataVariableEvaluator.Instance.GetVariableDeclarationInfo(sVariable, context);
      }

      #endregion // Private Helper Methods
   }

   /// <summary>
   /// A single shared instance: every GetInstance call overwrites its guid and instance name. Any
   /// reference obtained earlier therefore reports the latest caller's values, so read its
   /// properties before the next call.
   /// </summary>
   sealed class TableColumnTemplateInitData : IVisualElemInitData2
   {
      private Guid _visualizationObjectGuid;
      private string _stInstanceName;

      // singleton
      private static TableColumnTemplateInitData _instance;
      private TableColumnTemplateInitData()
      {
      }

      internal static TableColumnTemplateInitData GetInstance(Guid visualizationObjectGuid, string stInstanceName)
      {
         if (_instance == null)
         {
            _instance = new TableColumnTemplateInitData();
         }

         _instance._visualizationObjectGuid = visualizationObjectGuid;
         _instance._stInstanceName = stInstanceName;

         return _instance;
      }

      #region IVisualElemInitData Members

      public string TypeName
      {
         // Fixed type name returned for every column template.
         get { return "VisuFbElemSimple"; }
      }

      public ISignature Signature
      {
         get
         {
            // null means: ignore signature
            return null;
         }
      }

      public string Identifier
      {
         get
         {
            return _stInstanceName;
         }
      }

      public Guid OwningObjectGuid
      {
         get
         {
            return _visualizationObjectGuid;
         }
      }

      /// <summary>
      /// Always true.
      /// </summary>
      public bool InitByDefault
      {
         get
         {
            return true;
         }
      }

      #endregion

      #region IVisualElemInitData2 Members

      public ISubElementType SubElementType
      {
         // Returns the shared rectangle sub-element description.
         get { return TableColumnTemplateSubElementType.GetInstance(); }
      }

      #endregion
   }

   /// <summary>
   /// Lazily created singleton telling the sub-element system to set the static type member to the
   /// rectangle value.
   /// </summary>
   class TableColumnTemplateSubElementType : ISubElementType
   {
      private static TableColumnTemplateSubElementType _instance;
      private TableColumnTemplateSubElementType() { }

      internal static TableColumnTemplateSubElementType GetInstance()
      {
         if (_instance == null)
         {
            _instance = new TableColumnTemplateSubElementType();
         }

         return _instance;
      }

      #region ISubElementType Members

      public string EnumMemberName
      {
         // Member that receives EnumValue.
         get { return VisuGeneratedKeys.VM_Path_m_StaticType; }
      }

      public string EnumValue
      {
         // Rectangle static type constant written into that member.
         get { return VisuElemType.VISU_ST_RECTANGLE; }
      }

      #endregion
   }
}
