/*
 * Applies variable-rename operations from a map of cross-reference collections to the variables of
 * one recipe definition object, rewriting variable names and bound texts in place. The caller
 * builds the visitor with the map, calls Visit with the recipe object, then reads Modified to
 * learn whether any text changed. All collections in the map share one set of visited positions,
 * so each source position is edited at most once per visit.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.RecipeManObject.Refactoring
{
	internal class RefactoringRenameVisitor
	{
		/// <summary>
		/// The recipe object is only asserted here and is not kept; the object actually edited is
		/// the one passed to Visit.
		/// </summary>
		public RefactoringRenameVisitor(IDictionary<long, ICrossRefCollection> dict, IRecipeDefinitionObject obj)
		{
			System.Diagnostics.Debug.Assert(null != dict);
			System.Diagnostics.Debug.Assert(null != obj);
			
			_dict = dict;
			_bModified = false;
		}

		/// <summary>
		/// Throws on a null object before any work is done; otherwise the whole rename pass runs
		/// synchronously.
		/// </summary>
		public void Visit(IRecipeDefinitionObject obj)
		{
			if( null == obj )
			{
				throw new ArgumentNullException("obj");
			}
			DoAction(obj);
		}

		/// <summary>
		/// Never reset to false, so an instance reused for several Visit calls reports whether any
		/// of them changed something.
		/// </summary>
		public bool Modified
		{
			get 
			{
				return _bModified;
			}
		}

		private void DoAction(IRecipeDefinitionObject obj)
		{
			// Null here is only reachable when the constructor's asserts are compiled out, and
			// then the visit does nothing.
			if( null == _dict )
			{
				return;
			}
			
			// The helper resolves a cross-reference position into the variable it lies in and
			// which part of that variable it is.
			SourcePositionHelperImpl helper = new SourcePositionHelperImpl(obj);

			// Positions are added only when an edit is made, so a position skipped by one node can
			// still be edited by a later node or collection.
			System.Collections.Hashtable htVisited = new System.Collections.Hashtable();
			foreach( ICrossRefCollection refs in _dict.Values )
			{
				if( null != refs )
				{
					_crossRefsInUse = refs;
					foreach(ICrossReferenceNode crossRef in _crossRefsInUse)
					{
						// Nodes whose operation is missing or is not a variable rename are
						// skipped.
						IRefactoringRenameOperation renameOp = _crossRefsInUse[crossRef] as IRefactoringRenameOperation;
						if( null != renameOp && renameOp is IRefactoringRenameVariableOperation )
						{
							string replacementString = renameOp.NewName;
							string oldNameString = renameOp.OldName;

							// For shadowed-text matches, the node's own shadowed old and new texts
							// replace the operation's names, but only when the node supports
							// ICrossReferenceNode2; otherwise the operation's names stay.
							if( (CrossReferenceMatchType.ShadowedText == crossRef.MatchType) )
							{
								ICrossReferenceNode2 crRefNode2 = crossRef as ICrossReferenceNode2;
								if( null != crRefNode2 )
								{
									replacementString = crRefNode2.ShadowedNewText;
									oldNameString = crRefNode2.ShadowedOldText;
								}
							}
							else if( crossRef.MatchType.HasFlag(CrossReferenceMatchType.TextAndSemantic) )
							{
								replacementString = renameOp.NewName;
							}
							
							// Every node is either a declaration or not, so exactly one of these
							// two flags is true.
							bool bHasReferenceOccurence = (CrossRefOccurence.Declaration != crossRef.Occurence);
							bool bHasDeclarationOccurence = (CrossRefOccurence.Declaration == crossRef.Occurence);
							bool bIsReadAccess = AccessFlag.ReadAccess == crossRef.AccessInfo.Access;
							bool bIsWriteAccess = AccessFlag.WriteAccess == crossRef.AccessInfo.Access;
                            
                            // Access is compared by equality, so only nodes whose access is
                            // exactly ReadAccess or exactly WriteAccess can lead to an edit.
                            if( bIsReadAccess || bIsWriteAccess )
							{
                                if (!htVisited.ContainsKey(crossRef.Position))
                                {
                                    ISourcePositionInfo spInfo = helper.GetPositionInfo(crossRef.Position);
                                    if (null != spInfo.Variable)
                                    {
                                        // Positions that resolve to no variable, or to one that is
                                        // not a RecipeVariable, are left alone.
                                        RecipeVariable v = spInfo.Variable as RecipeVariable;
                                        if (null != v)
                                        {
                                            switch (spInfo.VariableDetails)
                                            {
                                                // The name is edited for a write-access declaration
                                                // or a read-access reference; for example, a
                                                // read-access declaration leaves the name untouched.
                                                case VariablePositionInfo.Name:
                                                    {
                                                        // get the replacement text from the new name
                                                        if ((bIsWriteAccess && bHasDeclarationOccurence) || (bIsReadAccess && bHasReferenceOccurence))
                                                        {
                                                            htVisited.Add(crossRef.Position, null);
                                                            // The old text's length is passed with the node's
                                                            // offset into the current name; for a shadowed match
                                                            // that is the length of ShadowedOldText, not of the
                                                            // operation's OldName.
                                                            v.VariableNameInternal = Common.GetReplacement(v.VariableName, crossRef.PositionOffset, oldNameString.Length, replacementString);
                                                            _bModified = true;
                                                        }
                                                        break;
                                                    }
                                                case VariablePositionInfo.Lower:
                                                    {
                                                        // Because every node is a declaration or a
                                                        // reference, this holds for any read-access node;
                                                        // write-access nodes never change a bound.
                                                        if ((bIsReadAccess && bHasDeclarationOccurence) || (bIsReadAccess && bHasReferenceOccurence))
                                                        {
                                                            System.Diagnostics.Debug.Assert(null != v.Boundaries);
                                                            htVisited.Add(crossRef.Position, null);
                                                            v.Boundaries.LowerBound = Common.GetReplacement(v.Boundaries.LowerBound, crossRef.PositionOffset, oldNameString.Length, replacementString);
                                                            _bModified = true;
                                                        }
                                                        break;
                                                    }
                                                case VariablePositionInfo.Upper:
                                                    {
                                                        if ((bIsReadAccess && bHasDeclarationOccurence) || (bIsReadAccess && bHasReferenceOccurence))
                                                        {
                                                            System.Diagnostics.Debug.Assert(null != v.Boundaries);
                                                            htVisited.Add(crossRef.Position, null);
                                                            v.Boundaries.UpperBound = Common.GetReplacement(v.Boundaries.UpperBound, crossRef.PositionOffset, oldNameString.Length, replacementString);
                                                            _bModified = true;
                                                        }
                                                        break;
                                                    }
                                                // Mapping and any other detail values make no edit,
                                                // and their position is not marked visited.
                                                case VariablePositionInfo.Mapping:
                                                    {
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        break;
                                                    }
                                            }
                                        }
                                    }
                                }
							}
						}
					}
					// Cleared after each collection so the field only refers to a collection while
					// it is being walked.
					_crossRefsInUse = null;
				}
			}
		}
		
		/// <summary>
		/// Keys are not read here; only the collections stored as values are walked.
		/// </summary>
		private IDictionary<long, ICrossRefCollection> _dict;
		private bool _bModified;
		/// <summary>
		/// Holds the collection currently being iterated, so the operation for each node is looked
		/// up from that same collection.
		/// </summary>
		private ICrossRefCollection _crossRefsInUse;
	}
}
