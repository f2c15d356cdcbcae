/*
 * Applies rename and remove-variable refactorings to the packet of a trend recording. Supports
 * accepts only TrendRecordingObject types without embedded objects, and only the three listed
 * operations. Perform splits the cross references by position id and decodes each node's position
 * into either an entry of the packet's variable list or its recording condition. It then rewrites
 * that text through Replace or removes that entry.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Refactoring
{
	[TypeGuid("{EAD42843-513C-4123-9F25-6F1FC792D364}")]
	public class TrendRecordingObjectRefactoringSupport : ISupportExternalRefactoring
	{
		public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
		{
			if (typeof(TrendRecordingObject).IsAssignableFrom(objectType))
			{
				// Objects that carry embedded object types are not handled at all.
				if (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0)
				{
					return (typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation)
						|| typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation)
						|| typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation));
				}
			}
			return false;
		}

		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
		{
			IDictionary<long, ICrossRefCollection> positions = crossReferences.SplitByPositionId();
			// Perform relies on Supports having limited the object to a TrendRecordingObject.
			TrendRecordingObject trendRecording = mo.Object as TrendRecordingObject;
			bool bDidRefactoring = false;
			foreach (ICrossRefCollection positionCollection in positions.Values)
			{
				if (positionCollection != null)
				{
					// Adjust packet
					IPersistableTrendRecordingPacket packet = trendRecording.Packet;

					// Nodes at higher offsets go first, so the offsets of the others stay valid.
					List<ICrossReferenceNode> nodes = new List<ICrossReferenceNode>(positionCollection);
					nodes.Sort((a, b) => b.PositionOffset.CompareTo(a.PositionOffset));
					foreach (ICrossReferenceNode node in nodes)
					{
						int index = 0;
						// DetermineEditorPosition decodes the stored position into an editor area
						// and writes the variable's place in the list into index.
						EEditorPosition editorPosition = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)node.Position, ref index);
						IRefactoringRenameOperation renameOperation = positionCollection[node] as IRefactoringRenameOperation;
						if (renameOperation != null)
						{
							if (editorPosition == EEditorPosition.PositionVarList)
							{
								ITraceMgrVariable[] variables = packet.Variables;
								// Indices outside the variable list are ignored and leave the
								// packet unchanged.
								if (index >= 0 && index < variables.Length)
								{
									string stName = variables[index].VariableName;
									stName = this.Replace(stName, renameOperation, node);
									variables[index].VariableName = stName;
									bDidRefactoring = true;
								}
							}
							else if (editorPosition == EEditorPosition.PositionRecordingCondition)
							{
								string stExpression = packet.Condition;
								stExpression = this.Replace(stExpression, renameOperation, node);
								packet.Condition = stExpression;
								bDidRefactoring = true;

							}
						}
						IRefactoringRemoveVariableOperation removeOperation = positionCollection[node] as IRefactoringRemoveVariableOperation;
						if (removeOperation != null)
						{
							if (editorPosition == EEditorPosition.PositionVarList)
							{
								ITraceMgrVariable[] variables = packet.Variables;
								if (index >= 0 && index < variables.Length)
								{
									List<ITraceMgrVariable> elements = new List<ITraceMgrVariable>();
									elements.AddRange(variables);
									// A new array without that entry is assigned; for example,
									// removing index 1 from three variables keeps entries 0 and 2.
									elements.RemoveAt(index);
									packet.Variables = elements.ToArray();
									bDidRefactoring = true;
								}
							}
							else if (editorPosition == EEditorPosition.PositionRecordingCondition)
							{
								// Removing a variable that occurs in the condition clears the
								// whole condition rather than only the reference.
								packet.Condition = string.Empty;
								bDidRefactoring = true;
							}
						}
					}
				}
			}

			// True if at least one node changed the packet.
			return bDidRefactoring;
		}

		private string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
		{
			// Only word matches are replaced; any other match type returns the text unchanged.
			if (CrossReferenceMatchType.WordMatch == node.MatchType)
			{
				int iLengthName = renameOperation.OldName.Length;
				// Example: "a + counter" with offset 4, OldName "counter" and NewName "cnt" gives
				// "a + " + "cnt" + "" = "a + cnt"; the old name's length decides how much text is
				// cut.
				return stExpression.Substring(0, (int)node.PositionOffset) + renameOperation.NewName + stExpression.Substring(node.PositionOffset + iLengthName);
			}
			return stExpression;
		}
	}
}
