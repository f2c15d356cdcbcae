using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.RecipeManObject.Refactoring
{
	/// <summary>
	/// Visitor which does the necessary action for the rename.
	/// The recipe object has no function blocks or variables 
	/// so this is the only way I saw to rename variables.
	/// </summary>
	internal class RefactoringVisitor
	{
		IDictionary<long, PELTELOR.ElreVia.Refactoring.ICrossRefCollection> _dict;
		ICrossRefCollection _crossRefsInUse;
		bool _bModified;

		#region constructor, Visit
		/// <summary>
		/// Get the visitor ready to visit the recipe definition
		/// </summary>
		public RefactoringVisitor(IDictionary<long, PELTELOR.ElreVia.Refactoring.ICrossRefCollection> dict, IRecipeDefinitionObject obj)
		{
			// The object is only asserted here; Visit must receive it again.
			Debug.Assert(dict != null);
			Debug.Assert(null != obj);
			_dict = dict;
			_bModified = false;
		}
		/// <summary>OK, visit the doc object</summary>
		public void Visit(IRecipeDefinitionObject obj)
		{
			if (null == obj) throw new ArgumentNullException("obj");
			DoAction(obj);
		}
		/// <summary>Did doc removal of binding to undeclared variables</summary>
		public bool Modified { get { return _bModified; } }
		#endregion constructor, Visit

		#region private methods
		/// <summary>Iterate once through the cross references</summary>
		private void DoAction(IRecipeDefinitionObject obj)
		{
			// A null dictionary leaves the definition untouched and Modified stays false.
			if (null == _dict) return;
			SourcePositionHelperImpl sourcePositionHelper = new SourcePositionHelperImpl(obj);
			// Keys are source positions; values are unused.
			Hashtable hashNameOrigText = new Hashtable(); // helps rename variable names only once
			// action has to be for all languages at once
			foreach (ICrossRefCollection crossRefColl in _dict.Values)
			{
				if (null != crossRefColl)
				{
					// Kept only while one collection is walked and reset afterwards, so it never
					// points at a finished collection.
					_crossRefsInUse = crossRefColl;
					foreach (ICrossReferenceNode cr in _crossRefsInUse)
					{
						// One cross reference entry can be both a remove and a rename, so both
						// branches are checked for every node.
						IRefactoringRenameOperation action = _crossRefsInUse[cr] as IRefactoringRenameOperation;
						// remove binding to undeclared variable
						IRefactoringRemoveVariableOperation removeVariableAction = _crossRefsInUse[cr] as IRefactoringRemoveVariableOperation;
						if (null != removeVariableAction)
						{
							ISourcePositionInfo sourcePositionInfo = sourcePositionHelper.GetPositionInfo(cr.Position);
							if (null != sourcePositionInfo.Variable) 
							{
								RecipeVariable rVar = sourcePositionInfo.Variable as RecipeVariable;
								if (null != rVar)
								{
									switch (sourcePositionInfo.VariableDetails)
									{
										case VariablePositionInfo.NameDecl:
											// Removing the declaration drops the whole variable,
											// while a bound reference only clears that bound to an
											// empty string.
											obj.Variables.Remove(rVar);
											_bModified = true;
											break;
										case VariablePositionInfo.LowerBound:
											rVar.Boundaries.LowerBound = string.Empty;
											_bModified = true;
											break;
										case VariablePositionInfo.UpperBound:
											rVar.Boundaries.UpperBound = string.Empty;
											_bModified = true;
											break;
									}
								}
							}
						}
						// check for rename of variables
						if (null != action && action is IRefactoringRenameVariableOperation)
						{
							// determine which is the original text to replace/match
							string originalText = action.OldName;
							string newText = action.NewName;
							// A same-value match carries its own shadowed old and new text;
							// without a second interface the action's names stay in use.
							if (CrossReferenceMatchType.sameValue == cr.MatchType) 
							{ 
								ICrossReferenceNode2 cr2 = cr as ICrossReferenceNode2;
								if (null != cr2)
								{
									originalText = cr2.ShadowedOldText; 
									newText = cr2.ShadowedNewText;  
								}
							}
							else if (cr.MatchType.HasFlag(CrossReferenceMatchType.nameMatch))                    // low level,automatic; e.g. rename gloabl var -> matches name | match by name, e.g. iec.library_name_match in iec match = { qualifier (package), name }
							{
								newText = action.NewName;            
							}
							bool bRenamed = CrossRefOccurence.nameDeclaration != cr.Occurence;
							bool bNotRenamed = CrossRefOccurence.nameDeclaration == cr.Occurence;
							bool bWrite = AccessFlag.x_write == cr.AccessInfo.Access;
							bool bRead = AccessFlag.y_read == cr.AccessInfo.Access;
							// Each source position is rewritten at most once across all
							// collections, since a second replacement would apply the offset to
							// already changed text.
							if ((bWrite || bRead) && !hashNameOrigText.ContainsKey(cr.Position))
							{
								ISourcePositionInfo sourcePositionInfo = sourcePositionHelper.GetPositionInfo(cr.Position);
								if (null != sourcePositionInfo.Variable) 
								{
									RecipeVariable rVar = sourcePositionInfo.Variable as RecipeVariable;
									if (null != rVar)
									{
										switch (sourcePositionInfo.VariableDetails)
										{
											case VariablePositionInfo.NameDecl:
												// Name declarations only change for a read at the
												// declaration itself or a write anywhere else; any
												// other pairing is skipped and the position stays
												// free for a later cross reference.
												if (!(bRead & bNotRenamed) && !(bWrite & bRenamed)) continue;
												hashNameOrigText.Add(cr.Position, null);
												// The offset is relative to the start of the name,
												// so only the old text's length is cut out; with
												// name "Speed", offset 0, old length 5 and new
												// "Velocity" the result is "Velocity".
												rVar.VariableNameInternal = Common.GetReplacement(rVar.VariableName, cr.PositionOffset, originalText.Length, newText);
												_bModified = true;
												break;
											case VariablePositionInfo.LowerBound:
												// Bounds are only rewritten for write accesses.
												if (!(bWrite & bNotRenamed) && !(bWrite & bRenamed)) continue;
												System.Diagnostics.Debug.Assert(null != rVar.Boundaries);     // a "boundary" exists
												hashNameOrigText.Add(cr.Position, null);
												rVar.Boundaries.LowerBound = Common.GetReplacement(rVar.Boundaries.LowerBound, cr.PositionOffset, originalText.Length, newText);
												_bModified = true;
												break;
											case VariablePositionInfo.UpperBound:
												if (!(bWrite & bNotRenamed) && !(bWrite & bRenamed)) continue;
												System.Diagnostics.Debug.Assert(null != rVar.Boundaries);     // a "boundary" exists
												hashNameOrigText.Add(cr.Position, null);
												rVar.Boundaries.UpperBound = Common.GetReplacement(rVar.Boundaries.UpperBound, cr.PositionOffset, originalText.Length, newText);
												_bModified = true;
												break;
										}
									}
								}
							}
						}
					}
					_crossRefsInUse = null;
				}
			}
		}
		#endregion private methods
	}
}
