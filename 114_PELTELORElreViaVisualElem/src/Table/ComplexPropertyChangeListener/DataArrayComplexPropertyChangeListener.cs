/*
 * Reacts to edits of a table element's data-array property and keeps the element's column tree and
 * array metadata in step with the array variable the user names. PropertyChanged compares the new
 * expression with the stored one. It evaluates the expression through DataVariableEvaluator, asks
 * the user before switching to a different array, and then either rebuilds or removes the column
 * tree through TreeBuilder. The other public methods re-check or refresh an existing element
 * later, from its stored members. Every path builds a VisualizationContext from the owning
 * object's guid first, and the evaluator and tree builder both use it.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.Table.Exceptions;
using PELTELOR.ElreVia.VisualElem.Table.Merge;

namespace PELTELOR.ElreVia.VisualElem.Table.ComplexPropertyChangeListener
{
	[TypeGuid("{7CC6AC06-A9C0-4224-AA73-90DF22A85D18}")]
	internal sealed class DataArrayComplexPropertyChangeListener : IComplexPropertyChangeListener, 
                                                                   ITableElementDataArrayUpdater,
                                                                   IArrayInfoUpdater
	{
        /// <summary>
        /// Name of the member that holds the DataVariableInformation saved for the current array;
        /// HasArrayDeclarationChanged and HasOnlyRowChanged compare against it.
        /// </summary>
        internal static readonly string ARRAY_TYPE_MEMBER = "m_DataArrayType";
        
        #region IComplexPropertyChangeListener Members

		/// <summary>
		/// Returns true only when the column tree was rebuilt or removed. When an edit is rejected
		/// or fails, currentValue is set back to the previously stored string so the property view
		/// shows the old value again.
		/// </summary>
		public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue)
		{
            // Declared outside the try so that every catch block can restore it. It stays empty
            // when the member is missing or its value is not a string.
            string stOldValue = string.Empty;
            bool bValueChanged = false;

            try
            {
			    bool bFirstOrLastChanged = false;
			    bool bShowMessage = false;
			    VisualizationContext context = CreateVisualizationContext(guidOwningObject);

			    string stCompletePath = visualElemMemberProvider.GetCompletePath(propertyViewNode);
			    IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(lTypeNodeId, stCompletePath, true, null);
                if(member != null && member.Value != null && member.Value is string)
                {
                    stOldValue = (string) member.Value;
                }

                // Nodes marked CreateArrayInfo only refresh the array metadata members and never
                // report a change, even when the update succeeds.
                if (typeNode.Attributes.HasAttribute("CreateArrayInfo"))
                {
                    string expression = currentValue as string;
                    if (string.IsNullOrEmpty(expression)) return false;
                    UpdateArrayVarInfo(visualElemMemberProvider, expression, context);
                    return false;
                }

                bool bChanged = false;

                // The first assignment, when no string was stored before, is accepted without
                // evaluation or prompt.
                if (currentValue != null && String.Empty.Equals(stOldValue))
                {
                    bChanged = true;
                }
                else if ((currentValue != null) && (currentValue is string) && (((string)currentValue).Length == 0) && !currentValue.Equals(stOldValue))
                {
                    // Clearing an existing value is accepted directly. Because the string is
                    // empty, the bChanged block below removes the tree instead of building one.
                    bChanged = true;
                }
                else if (currentValue != null && !currentValue.Equals(stOldValue))
                {
                    string errorMessage = null;
                    // A new, different array is evaluated first. When evaluation fails, the
                    // returned message is used as a format string with the entered value as its
                    // argument.
                    ITableModel model = DataVariableEvaluator.Instance.Evaluate(currentValue as string, context, out errorMessage);
                    if (model == null)
                    {
                        errorMessage = string.Format(errorMessage, currentValue);
                        APEnvironment.MessageService.Error(errorMessage, string.Empty, null);
                        currentValue = stOldValue;
                    }
                    else
                    {
                        // The prompt defaults to No, so anything but an explicit Yes keeps the old
                        // array.
                        if (APEnvironment.MessageService.Prompt(Strings.ChangeArrayVariable_Message, PromptChoice.YesNo, PromptResult.No, string.Empty, null) == PromptResult.Yes)
                        {
                            bChanged = true;
                        }
                        else
                        {
                            currentValue = stOldValue;
                        }
                    }
                }
                else if (currentValue != null && currentValue.Equals(stOldValue))
                {
                   // Re-entering the same value still rebuilds the tree, with messages enabled and
                   // with a flag that tells the builder whether only the row range differs from
                   // the stored array info.
                   bShowMessage = true;
                   bChanged = true;
                   bFirstOrLastChanged = HasOnlyRowChanged(visualElemMemberProvider, context, currentValue);
                }

                if (bChanged)
                {
				    IVisualElemMember visualElemMemberColumns = visualElemMemberProvider.GetVisualElemMember("Columns", true, null);
				    // A tree is built only for a basic type node holding a non-empty string. Every
				    // other accepted case, including a cleared value, removes the tree under
				    // Columns.
				    if(typeNode is IBasicTypeNode && currentValue != null && currentValue is string && ((string) currentValue).Length > 0)
					{
						// If BuildTree returns false, the value falls back to the old string and
						// false is returned.
						if(TreeBuilder.Instance.BuildTree(currentValue as string, (ITypeNode) visualElemMemberColumns.Value, context, visualElemMemberProvider, typeNodeTree, bFirstOrLastChanged, bShowMessage))
						{
							bValueChanged = true;
						}
						else
						{
						    // Die Daten gültig waren, konnte der TreeBuilder den Baum leider nicht aufbauen.
						    // Wir bleiben bei den alten Werten
						    currentValue = stOldValue;
						}
					}
					else
					{
						TreeBuilder.Instance.RemoveTree((ITypeNode) visualElemMemberColumns.Value);
						bValueChanged = true;
					}
                }
            }
            catch(InvalidArrayDimensionsException)
            {
                // Each handler reports its own message and restores the old value. bValueChanged
                // is still false here, because it is only set after a build or remove call
                // returns.
                string stMessage = Strings.InvalidArrayDimensions_Message;
                APEnvironment.MessageService.Error(stMessage, string.Empty, null);
                currentValue = stOldValue;
            }
            catch(ReverseArrayBoundsException rex)
            {
                string stMessage = string.Format(Strings.ReverseArrayBoundsException_Message, rex.GetLowerBound(), rex.GetUpperBound());
                APEnvironment.MessageService.Error(stMessage, string.Empty, null);
                currentValue = stOldValue;
            }
            catch(UnknownUserDefinedTypeException ex)
            {
                string stMessage = string.Format(Strings.UnknownUserDefinedTypeException_Message, ex.TypeName);
                APEnvironment.MessageService.Error(stMessage, string.Empty, null);
                currentValue = stOldValue;
            }
            catch(UnsupportedBaseTypeException uex)
            {
                string stMessage = string.Format(Strings.UnsupportedBaseTypeException_Message, uex.TypeName);
                APEnvironment.MessageService.Error(stMessage, string.Empty, null);
                currentValue = stOldValue;
            }
            catch(ArrayBoundsException ex)
            {
                APEnvironment.MessageService.Error(ex.Reason.Message, string.Empty, null);
                currentValue = stOldValue;
            }
			return bValueChanged;
		}

        /// <summary>
        /// Writes the variable name, element type, start index, end index and declaration text into
        /// the element members, but only for an array with exactly one column type. End index =
        /// FirstRowIndex + RowCount - 1, so first index 1 and 10 rows give 10. Returns false and
        /// writes nothing when evaluation fails or the column count is not one.
        /// </summary>
        private bool UpdateArrayVarInfo(IVisualElemMemberProvider visualElemMemberProvider, string currentValue, VisualizationContext context)
        {
            ITableModel model = DataVariableEvaluator.Instance.Evaluate(currentValue, context);
            if (model == null) return false;
            DataVariableInformation colInfo = new DataVariableInformation(model);
            colInfo.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(currentValue, context);

            if (colInfo != null && colInfo.ColumnTypes.Length == 1)
            {
                IVisualElemMember visualElemMemberDataArrayVarName = visualElemMemberProvider.
                  GetVisualElemMember("m_DataArrayVarName", true, currentValue);
                if (visualElemMemberDataArrayVarName != null)
                    visualElemMemberDataArrayVarName.Value = currentValue;

                IVisualElemMember visualElemMemberVarType = visualElemMemberProvider.
                    GetVisualElemMember("m_DataArrayType.dwVarType", true, (int)colInfo.ColumnTypes[0]);
                if (visualElemMemberVarType != null)
                    visualElemMemberVarType.Value = (int)colInfo.ColumnTypes[0];

                IVisualElemMember visualElemMemberStartIndex = visualElemMemberProvider.
                    GetVisualElemMember("m_DataArrayType.iStartIndex", true, colInfo.FirstRowIndex);
                if (visualElemMemberStartIndex != null)
                    visualElemMemberStartIndex.Value = colInfo.FirstRowIndex;

                IVisualElemMember visualElemMemberEndIndex = visualElemMemberProvider.
                      GetVisualElemMember("m_DataArrayType.iEndIndex", true, colInfo.RowCount + colInfo.FirstRowIndex - 1);
                if (visualElemMemberEndIndex != null)
                    visualElemMemberEndIndex.Value = colInfo.RowCount + colInfo.FirstRowIndex - 1;

                IVisualElemMember visualElemMemberAsString = visualElemMemberProvider.
                      GetVisualElemMember("m_DataArrayTypeAsString", true, colInfo.DataArrayType);
                if (visualElemMemberAsString != null)
                    visualElemMemberAsString.Value = colInfo.DataArrayType;

                return true;
            }
            else
                return false;
        }

		/// <summary>
		/// Passes a text replacement in the data-array string to TreeBuilder together with the
		/// Columns root. stText stays empty for a non-basic node and becomes null if the basic
		/// node's value is not a string.
		/// </summary>
		public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
		{
			VisualizationContext context = CreateVisualizationContext(guidOwningObject);

			IVisualElemMember visualElemMemberColumns = visualElemMemberProvider.GetVisualElemMember("Columns", true, null);
			ITypeNode root = (ITypeNode) visualElemMemberColumns.Value;

			string stText = string.Empty;
			if(typeNode is IBasicTypeNode)
			{
				IBasicTypeNode basicTypeNode = (IBasicTypeNode) typeNode;
				stText = basicTypeNode.Value as string;
			}

            TreeBuilder.Instance.Replace(stText, nPositionOffset, nLength, stReplacement, root, context, visualElemMemberProvider);
		}

        /// <summary>
        /// True only when the element holds a non-empty DataArray string, is a GenericVisualElem,
        /// has a DataVariableInformation stored under m_DataArrayType, and the freshly evaluated
        /// declaration text differs from the stored one, ignoring case. Every failed step yields
        /// false.
        /// </summary>
        public bool HasArrayDeclarationChanged(IVisualElem visualElem, Guid guidOwningObject)
        {
            bool retValue = false;
            VisualizationContext context = CreateVisualizationContext(guidOwningObject);
            string currentValue = GetDataArray(visualElem);
            if (!string.IsNullOrEmpty(currentValue) && visualElem is GenericVisualElem)
            {
                GenericVisualElem element = (GenericVisualElem)visualElem;
                IVisualElemMember visualMember = element.GetVisualElemMember(ARRAY_TYPE_MEMBER, false, null);
                if (visualMember != null && visualMember.Value != null && visualMember.Value is DataVariableInformation)
                {
                    DataVariableInformation dataInfo = (DataVariableInformation)visualMember.Value;
                    ITableModel model = DataVariableEvaluator.Instance.Evaluate(currentValue, context);
                    if (model != null)
                    {
                        DataVariableInformation colInfo = new DataVariableInformation(model);

                        colInfo.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(currentValue, context);
                        retValue = !colInfo.DataArrayType.Equals(dataInfo.DataArrayType, StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Rebuilds the column tree from the stored DataArray string with messages enabled. The
        /// element serves as both member provider and description tree, and BuildTree's result is
        /// not used.
        /// </summary>
        public void UpdateDataArray(IVisualElem visualElem, Guid guidOwningObject)
        {
            string currentValue = GetDataArray(visualElem);
            if (!string.IsNullOrEmpty(currentValue) && visualElem is GenericVisualElem)
            {
                GenericVisualElem element = (GenericVisualElem)visualElem;
                VisualizationContext context = CreateVisualizationContext(guidOwningObject);
                bool bShowMessage = true;
                bool bFirstOrLastChanged = HasOnlyRowChanged(element, context, currentValue);
                IVisualElemMember visualElemMemberColumns = element.GetVisualElemMember("Columns", true, null);
                TreeBuilder.Instance.BuildTree(currentValue, (ITypeNode) visualElemMemberColumns.Value, context, element, element.DescriptionTree, bFirstOrLastChanged, bShowMessage);
            }
        }

        /// <summary>
        /// Detects a stored end index that matches RowCount - FirstRowIndex - 1 rather than the
        /// FirstRowIndex + RowCount - 1 written by UpdateArrayVarInfo. Example: first index 1 and
        /// 10 rows give a stored 8, so this returns true, where a refresh would write 10. With
        /// first index 0 the two formulas agree, hence the non-zero check.
        /// </summary>
        public bool IsToUpdateForWrongBorders(IVisualElemMemberProvider visualElemMemberProvider, int projectHandle, Guid objectGuid)
        {
            string currentValue = RetrieveArrayVarFromProvider(visualElemMemberProvider);
            if (currentValue == null) return false;

            IVisualElemMember endIdx = visualElemMemberProvider.GetVisualElemMember("m_DataArrayType.iEndIndex", false, null);
            if (endIdx == null || !(endIdx.Value is int)) return false;

            VisualizationContext context = CreateVisualizationContext(objectGuid, projectHandle);

            ITableModel model = DataVariableEvaluator.Instance.Evaluate(currentValue, context);
            if (model == null) return false;
            DataVariableInformation colInfo = new DataVariableInformation(model);
            colInfo.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(currentValue, context);
            if (colInfo == null || (colInfo.ColumnTypes.Length != 1)) return false;

            int currentEndIdx = (int)endIdx.Value;
            return ((colInfo.FirstRowIndex != 0) && (currentEndIdx == colInfo.RowCount - colInfo.FirstRowIndex - 1));
        }

        /// <summary>
        /// Refreshes the array metadata from the variable name already stored in
        /// m_DataArrayVarName, using the given project handle instead of the primary project.
        /// </summary>
        public bool UpdateArrayVarInfo(IVisualElemMemberProvider visualElemMemberProvider, int projectHandle, Guid objectGuid)
        {
            string currentValue = RetrieveArrayVarFromProvider(visualElemMemberProvider);
            if (currentValue == null) return false;
            return UpdateArrayVarInfo(visualElemMemberProvider, currentValue, CreateVisualizationContext(objectGuid, projectHandle));
        }

        /// <summary>
        /// Returns null when the member is absent or its value is not a string.
        /// </summary>
        private string RetrieveArrayVarFromProvider(IVisualElemMemberProvider visualElemMemberProvider)
        {
            if (visualElemMemberProvider == null) throw new ArgumentNullException("visualElemMemberProvider");
            IVisualElemMember dataVarMember = visualElemMemberProvider.GetVisualElemMember("m_DataArrayVarName", false, null);
            return (dataVarMember != null ? dataVarMember.Value as string : null);
        }

        private string GetDataArray(IVisualElem visualElem)
        {
            string currentValue = null;
            IVisualElemMember member = visualElem.GetVisualElemMember("DataArray");
            if (member != null && member.Value is string)
            {
                currentValue = (string)member.Value;
            }
            return currentValue;
        }

        /// <summary>
        /// stored info stays null when m_DataArrayType holds no DataVariableInformation. An
        /// expression that cannot be evaluated counts as a row-only change (true); otherwise the
        /// comparison is left to DataVariableInformation.HasOnlyRowChanged.
        /// </summary>
        private bool HasOnlyRowChanged(IVisualElemMemberProvider visualElemMemberProvider, VisualizationContext context, object currentValue)
        {
            IVisualElemMember arrayType = visualElemMemberProvider.GetVisualElemMember(ARRAY_TYPE_MEMBER, false, null);
            DataVariableInformation dataArrayInfo = null;
            if (arrayType != null && arrayType.Value != null && arrayType.Value is DataVariableInformation)
            {
                dataArrayInfo = (DataVariableInformation)arrayType.Value;
            }

            ITableModel model = DataVariableEvaluator.Instance.Evaluate(currentValue as string, context);
            if (model == null)
            {
                return true;
            }
            else
            {
                DataVariableInformation colInfo = new DataVariableInformation(model);
                colInfo.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(currentValue as string, context);
                return colInfo.HasOnlyRowChanged(dataArrayInfo);
            }
        }

        /// <summary>
        /// Uses the primary project's handle and throws InvalidOperationException when no primary
        /// project is open.
        /// </summary>
        internal static VisualizationContext CreateVisualizationContext(Guid gdOwningVisualization)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new InvalidOperationException("A primary project is necessary");
            return CreateVisualizationContext(gdOwningVisualization, APEnvironment.Engine.Projects.PrimaryProject.Handle);
        }

        internal static VisualizationContext CreateVisualizationContext(Guid gdOwningVisualization, int projectHandle)
        {
            // An existing object gives a context built from its meta object stub. Otherwise the
            // context is built from the handle and guid alone, with Guid.Empty in the third
            // position and the guid repeated last.
            IMetaObjectStub visualizationMetaObject = GetVisualizationMetaObjectStub(projectHandle, gdOwningVisualization);
            if (visualizationMetaObject != null) return new VisualizationContext(visualizationMetaObject);
            return new VisualizationContext(projectHandle, gdOwningVisualization, Guid.Empty, gdOwningVisualization);
        }

        private static IMetaObjectStub GetVisualizationMetaObjectStub(int iProjectHandle, Guid gdVisualization)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdVisualization))
                return APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdVisualization);
            return null;
        }

		#endregion
	}
}
