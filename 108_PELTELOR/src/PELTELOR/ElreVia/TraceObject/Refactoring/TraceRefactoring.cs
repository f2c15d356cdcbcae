namespace PELTELOR.ElreVia.TraceObject.Refactoring
{
	#region Usings
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Refactoring;
	using PELTELOR.ElreVia.Core.Objects;
	#endregion Usings

	/// <summary>
	/// Implementation of External Refactoring for <see cref='TraceObject'/>
	/// </summary>
	[TypeGuid("{236C06C9-1A57-4DAE-9C94-C6F240CD3BD9}")]
	internal class TraceRefactoring : ISupportExternalRefactoring
	{
		/// <summary>
		/// Returns <see langword='true'/> if operation is supported on objectType and embeddedObjectTypes.
		/// </summary>
		/// <param name="operation"></param>
		/// <param name="objectType"></param>
		/// <param name="embeddedObjectTypes"></param>
		/// <returns></returns>
		public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
		{
			// Only trace objects take part; any other object type is reported as unsupported.
			if (objectType == typeof(TraceObject))
			{
				if (
				typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) ||
				typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation) ||
				typeof(IRefactoringRenamePropertyOperation).IsAssignableFrom(operation) ||
				typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation) ||
				typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation))	
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Performs the refactoring operation.
		/// </summary>
		/// <param name="refactoringEvent"></param>
		/// <param name="mo"></param>
		/// <param name="crossReferences"></param>
		/// <returns></returns>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
		{
			// Plot variable removals are only collected during the loop. Each node's varIndex is
			// decoded against the unchanged list, so removing entries right away would shift the
			// indices of later nodes.
			List<int> varsToRemove = new List<int>();
			
			foreach(ICrossReferenceNode node in crossReferences)
			{
				IRefactoringOperation operation = crossReferences.GetOperationFor(node);
				IRefactoringRenameOperation renameOP = operation as IRefactoringRenameOperation;
				Guid operationObjectGuid = Guid.Empty;
				
				// Only these rename kinds set operationObjectGuid; for any other operation it
				// stays Guid.Empty. Comparing it with mo.ObjectGuid skips renaming the trace
				// object itself.
				if (renameOP is IRefactoringRenameVariableOperation || 
				    renameOP is IRefactoringRenameSignatureOperation ||
				    renameOP is IRefactoringRenamePropertyOperation)
					operationObjectGuid = renameOP.Signature.ObjectGuid;
				else if (renameOP is IRefactoringRenameLanguageModelProvidingObjectOperation)
					operationObjectGuid = ((IRefactoringRenameLanguageModelProvidingObjectOperation)renameOP).ObjectGuid;
				
				// rename variable/property/fn/etc (but not trace object itself)
				if (renameOP != null && operationObjectGuid != mo.ObjectGuid)
					RenameTraceXRef(mo, node, renameOP.OldName, renameOP.NewName);

				// remove variables
				IRefactoringRemoveVariableOperation removeOP = operation as IRefactoringRemoveVariableOperation;
				if (removeOP != null)
					RemoveTraceXRef(mo, node, removeOP, varsToRemove);
			}
			
			// remove marked variables (in reverse order to maintain proper indexing)
			ITraceRecord record = ((TraceObject)mo.Object).Record;
			// Sorting and then removing from the highest index down keeps the remaining indices
			// valid. For example, with marks {3, 1}, index 3 is removed first, so index 1 still
			// points at the same variable.
			varsToRemove.Sort();
			for (int i=varsToRemove.Count-1; i >= 0; i--)
				record.VariableList.RemoveAt(varsToRemove[i]);

			// Perform always returns true; failures surface as exceptions thrown from the helpers.
			return true;
		}

		#region Helpers

		/// <summary>
		/// Removes remove reference.
		/// </summary>
		/// <param name="mo"></param>
		/// <param name="node"></param>
		/// <param name="removeOP"></param>
		/// <param name="varsToRemove"></param>
		private void RemoveTraceXRef(IMetaObject mo, ICrossReferenceNode node, 
		                             IRefactoringRemoveVariableOperation removeOP,
		                             IList<int> varsToRemove)
		{
 			// The trace object must be open for modification, because its record strings and
 			// variable list are changed in place. This is checked only in debug builds.
 			Debug.Assert(mo != null && mo.IsToModify);
			
 			ISourcePosition sourcePos = node.AccessInfo.Position;
 			int varIndex;
 			InputPosition pos;
 			short nOffset;
 			// DecodePosition splits the stored position into list index, field kind and an offset
 			// within that field's text.
 			if (!TraceObject.DecodePosition(sourcePos.Position, out varIndex, out pos, out nOffset))
				throw new ArgumentException("Invalid source position");

 			TraceObject to = (TraceObject)mo.Object;
			ITraceRecord tr = to.Record;
			int nVarCount = tr.VariableList.Count;

			// register get/set callbacks for variable in question
			Func<string> get;
			Action<string> set;
			Action remove;
			// The record-level fields are addressed with varIndex -1; plot variables need an index
			// inside the list. Any other combination throws, which aborts Perform for the
			// remaining nodes.
			if (varIndex == -1 && pos == InputPosition.TriggerVariable)
			{
				get    = () => tr.stTriggerVariable;
				set    = (string s) => tr.stTriggerVariable = s;
				remove = () => tr.stTriggerVariable = "";
			}
			else if (varIndex == -1 && pos == InputPosition.TriggerLevel)
			{
				get    = () => tr.stTriggerLevel;
				set    = (string s) => tr.stTriggerLevel = s;
				remove = () => tr.stTriggerLevel = "";
			}
			else if (varIndex == -1 && pos == InputPosition.TraceStartCondition)
			{
				get    = () => tr.stCondition;
				set    = (string s) => tr.stCondition = s;
				remove = () => tr.stCondition = "";
			}
			else if (0 <= varIndex && varIndex < nVarCount && pos == InputPosition.PlotVariable)
			{
				get    = () => tr.VariableList[varIndex].stVariableName;
				set    = (string s) => tr.VariableList[varIndex].stVariableName = s;
				// Plot variables are deferred to the caller's list, while the trigger and
				// condition fields are cleared to an empty string at once.
				remove = () => varsToRemove.Add(varIndex);
			}
			else
				throw new ArgumentException("Remove not suported for this position");
			
			// apply removal operation
			RemoveXRef(get, set, remove, (short)(nOffset + sourcePos.PositionOffset), sourcePos.Length, removeOP);
		}

		/// <summary>
		/// Removes the name of varibale
		/// </summary>
		/// <param name="get"></param>
		/// <param name="set"></param>
		/// <param name="remove"></param>
		/// <param name="nOffset"></param>
		/// <param name="nLength"></param>
		/// <param name="removeOP"></param>
		private static void RemoveXRef(Func<string> get, Action<string> set, Action remove, 
		                               short nOffset, short nLength, IRefactoringRemoveVariableOperation removeOP)
		{
			// get operand
			string stOp = get();
			
			// see if name removed is the operand, qualified or not
			if (nOffset + nLength == stOp.Length && System.Text.RegularExpressions.Regex.IsMatch(Prefix(stOp, nOffset), @"^[\w.]*$"))
			{
				// When the removed name ends the operand and only its qualifiers stand before it,
				// the whole operand is dropped. For example, "PLC_PRG.b" with offset 8 and length 1
				// goes, while "a+b" becomes "a+_REFACTOR_".
				remove();
				return;
			}
			
			// remove old name (replace with dummy)
			set(Prefix(stOp, nOffset) + "_REFACTOR_" + Suffix(stOp, nOffset + nLength));
		}

		/// <summary>
		/// Rename trace reference.
		/// </summary>
		/// <param name="mo"></param>
		/// <param name="crn"></param>
		/// <param name="stOldName"></param>
		/// <param name="stNewName"></param>
		private void RenameTraceXRef(IMetaObject mo, ICrossReferenceNode crn, string stOldName, string stNewName)
		{
			
			// The same precondition as for removal applies: the object must be open for
			// modification.
			Debug.Assert(mo != null && mo.IsToModify);
			
			ISourcePosition sourcePos = crn.AccessInfo.Position;
			int varIndex;
			InputPosition pos;
			short nOffset;
			if (!TraceObject.DecodePosition(sourcePos.Position, out varIndex, out pos, out nOffset))
				throw new ArgumentException("Invalid source position");
			
			TraceObject objTrace = (TraceObject)mo.Object;
			ITraceRecord tr = objTrace.Record;
			int nVarCount = tr.VariableList.Count;
			
			// register get/set callbacks for variable in question
			Func<string> get;
			Action<string> set;
			if (varIndex == -1 && pos == InputPosition.TriggerVariable)
			{
				get = () => tr.stTriggerVariable;
				set = (string s) => tr.stTriggerVariable = s;
			}
			else if (varIndex == -1 && pos == InputPosition.TriggerLevel)
			{
				get = () => tr.stTriggerLevel;
				set = (string s) => tr.stTriggerLevel = s;
			}
			else if (varIndex == -1 && pos == InputPosition.TraceStartCondition)
			{
				get = () => tr.stCondition;
				set = (string s) => tr.stCondition = s;
			}
			else if (0 <= varIndex && varIndex < nVarCount && pos == InputPosition.PlotVariable)
			{
				get = () => tr.VariableList[varIndex].stVariableName;
				set = (string s) => tr.VariableList[varIndex].stVariableName = s;
			}
			else
				throw new ArgumentException("Rename not suported for this position");
				
			// apply rename operation
			RenameXRef(get, set, (short)(nOffset + sourcePos.PositionOffset), sourcePos.Length, stOldName, stNewName);
		}

		/// <summary>
		/// Renames cross reference.
		/// </summary>
		/// <param name="get"></param>
		/// <param name="set"></param>
		/// <param name="nOffset"></param>
		/// <param name="nLength"></param>
		/// <param name="stOldName"></param>
		/// <param name="stNewName"></param>
		private static void RenameXRef(Func<string> get, Action<string> set, 
		                               short nOffset, short nLength, string stOldName, string stNewName)
		{
			// get operand
			string stOp = get();
			
			// find index of old name starting from nOffset
			int nOldNamePos = stOp.IndexOf(stOldName, nOffset);
			// The search starts at nOffset, so earlier occurrences are left alone. For example,
			// "x+x" with offset 2 and old name "x" finds index 2 and gives "x+y" for new name "y".
			// The span removed is nLength from the source position, not the old name's length.
			if (nOldNamePos == -1)
				throw new ArgumentException("Rename failed: old name not found in expression");
			
			// define end of old name
			int nOldNameEnd = nOldNamePos + nLength;
			
			// replace old name with new name (prefix + new + suffix)
			set(Prefix(stOp, nOldNamePos) + stNewName + Suffix(stOp, nOldNameEnd));
		}
		
		/// <summary>
		/// Returns a string with length characters.
		/// </summary>
		/// <param name="st"></param>
		/// <param name="nLength"></param>
		/// <returns></returns>
		private static string Prefix(string st, int nLength)
		{
			// Substring throws if nLength exceeds the string length, so offsets must lie inside
			// the operand.
			return st.Substring(0, nLength);
		}
		
		/// <summary>
		/// Returns remaining characters in the string.
		/// </summary>
		/// <param name="st"></param>
		/// <param name="nStartPos"></param>
		/// <returns></returns>
		private static string Suffix(string st, int nStartPos)
		{
			// A start position equal to the length yields an empty suffix, as in a name that ends
			// the operand.
			return st.Substring(nStartPos, st.Length - nStartPos);
		}
		#endregion
	}
}
