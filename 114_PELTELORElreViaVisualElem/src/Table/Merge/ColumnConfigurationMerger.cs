/*
 * Works out which table column settings can be carried over when a data variable's column layout
 * changes, and carries them over. DeterminePreservableColumnConfiguration maps previous column
 * indices to new ones, reads each mapped column's configuration and any template sub-element, and
 * captures them in merge actions. ChangeSubelementKeys then renames the template sub-element keys
 * to their new columns, and MergeColumnConfiguration runs the actions against the owner. The
 * configuration is read when the actions are built, so building them must come before anything
 * that changes the previous columns.
 */
namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;

	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

	/// <summary>
	/// Stateless helper reached through Instance; the only stored field is the lazily created
	/// instance itself.
	/// </summary>
	internal sealed class ColumnConfigurationMerger
	{
		#region singleton
		private static ColumnConfigurationMerger _instance = null;

		private ColumnConfigurationMerger()
		{
		}

		internal static ColumnConfigurationMerger Instance
		{
			get 
			{
				if (_instance == null) 
				{
					_instance = new ColumnConfigurationMerger();
				}
				return (_instance);
			}
		}
		#endregion

		/// <summary>
		/// Builds the sub-element key of a column's template, e.g. index 3 gives
		/// "Columns.Column.[3].Template"; MoveSubelements splits such keys on the brackets to
		/// recover the index.
		/// </summary>
		internal static string GetTemplateKey(int iColumnIndex)
		{
			StringBuilder sbTemplatePath = new StringBuilder();
			sbTemplatePath.Append("Columns.Column.[").Append(iColumnIndex).Append("].Template");
			return (sbTemplatePath.ToString());
		}

		#region preserve column configuration
		/// <summary>
		/// Returns null when no column mapping exists. Otherwise it returns one ColumnMergeAction
		/// per mapped column, directly followed by a ColumnTemplateMergeAction when that column has
		/// a template selected and the template sub-element exists under the previous key.
		/// </summary>
		internal IColumnAction[] DeterminePreservableColumnConfiguration(GenericVisualElem owner, DataVariableInformation prev, DataVariableInformation curr)
		{
			IColumnAction[] preserveActions = null;
			ColumnMapping[] preservableColumns = DetermineDeterminePreservableColumns(prev, curr);
			if (preservableColumns != null)
			{
				int iPreservableColumnCount = preservableColumns.Length;
				List<IColumnAction> actions = new List<IColumnAction>();

				ColumnConfiguration columnConfiguration = null;
				ColumnReadAction readAction = null;
				ColumnTemplateReadAction columnTemplateReadAction = null;
				string strCurrentKey = null;
				GenericVisualElem templateObject = null;
				for (int iPreserveIdx = 0; iPreserveIdx < iPreservableColumnCount; iPreserveIdx++)
				{
					// get column configuartion 
					readAction = new ColumnReadAction(preservableColumns[iPreserveIdx].PrevColIndex);
					// Reads the column at its previous index from the owner's current state, so
					// this must run before the owner's columns are changed.
					columnConfiguration = readAction.Execute(owner, null, null);

					ColumnMergeAction mergeAction = new ColumnMergeAction(preservableColumns[iPreserveIdx].NewColIndex, columnConfiguration, preservableColumns[iPreserveIdx].CompletePreserve);
					actions.Add(mergeAction);

					// check if column configuration has template selected
					if (columnConfiguration.IsTemplateSelected())
					{
						// preserve template configuration
						strCurrentKey = GetTemplateKey(preservableColumns[iPreserveIdx].PrevColIndex);
						templateObject = owner.GetSubelement(strCurrentKey);
						if (templateObject != null)
						{
							columnTemplateReadAction = new ColumnTemplateReadAction(preservableColumns[iPreserveIdx].PrevColIndex);
							
							// the template's parent path must be set
 							templateObject.SetParentPath(strCurrentKey + ".");
							columnConfiguration = columnTemplateReadAction.Execute(templateObject, null, null);

							// If the column configuration holds static text for its template but
							// the template's own value is empty, the column's text is copied into
							// the template configuration so it is not lost in the merge.
							string strCurrentColConfigTemplateTxt = mergeAction.GetConfigurationValue(".Template.m_StaticTexts.pstText") as string;
							string strTemplateTxt = columnConfiguration.GetValue("m_StaticTexts.pstText") as string;
							if (!string.IsNullOrEmpty(strCurrentColConfigTemplateTxt) &&
								string.IsNullOrEmpty(strTemplateTxt))
							{
								columnConfiguration.SetConfigurationItem("m_StaticTexts.pstText", strCurrentColConfigTemplateTxt);
							}
							templateObject.SetParentPath(string.Empty);

							strCurrentKey = GetTemplateKey(preservableColumns[iPreserveIdx].NewColIndex);
							// The source index is kept in the action so ChangeSubelementKeys can
							// later rename the template sub-element from its old key to the new
							// one.
							actions.Add(new ColumnTemplateMergeAction(preservableColumns[iPreserveIdx].PrevColIndex, preservableColumns[iPreserveIdx].NewColIndex, columnConfiguration, strCurrentKey, preservableColumns[iPreserveIdx].CompletePreserve));
						}
					}
				}

				preserveActions = new IColumnAction[actions.Count];
				actions.CopyTo(preserveActions);
			}
			return (preserveActions);
		}

		/// <summary>
		/// Only template merge actions contribute pairs. Because both column indices passed on are
		/// int.MinValue, MoveSubelements skips its range-keeping pass, so any sub-element that is
		/// not renamed here is removed from the owner's table.
		/// </summary>
		internal void ChangeSubelementKeys(GenericVisualElem owner, IColumnAction[] actions)
		{
			if (actions != null && actions.Length > 0)
			{
				List<ColumnMapping> columnMapping = new List<ColumnMapping>();
				ColumnTemplateMergeAction templateAction = null;
				for (int i = 0;i < actions.Length; i++)
				{
					if (actions[i] is ColumnTemplateMergeAction)
					{
						templateAction = actions[i]as ColumnTemplateMergeAction;
						columnMapping.Add(new ColumnMapping(templateAction.SourceIndex, templateAction.TargetIndex, false));
					}
				}
				
				if (columnMapping.Count > 0)
				{
					string[] prevKeys = new string[columnMapping.Count];
					string[] newKeys = new string[columnMapping.Count];
					for (int i = 0;i < columnMapping.Count; i++)
					{
						prevKeys[i] = GetTemplateKey(columnMapping[i].PrevColIndex);
						newKeys[i] = GetTemplateKey(columnMapping[i].NewColIndex);
					}

					MoveSubelements(owner.GetSubElementsHashtable(), int.MinValue, int.MinValue, prevKeys, newKeys);
				}
			}
		}

		/// <summary>
		/// Runs the actions in array order, so each column merge runs before the template merge
		/// built for the same column.
		/// </summary>
		internal void MergeColumnConfiguration(GenericVisualElem owner, IColumnAction[] actions, Hashtable newSubelements)
		{
			if (actions != null && actions.Length > 0)
			{
				for (int i = 0; i < actions.Length; i++)
				{
					actions[i].Execute(owner, null, newSubelements);
				}
			}
		}


		/// <summary>
		/// Clears columns 0 to iColCount - 1; a count of zero or less does nothing.
		/// </summary>
		internal void ClearColumnConfiguration(GenericVisualElem owner, int iColCount)
		{
			ColumnClearAction clearAction = null;
			for (int iCol = 0; iCol < iColCount; iCol++)
			{
				clearAction = new ColumnClearAction(iCol);
				clearAction.Execute(owner, null, null);
			}
 		}


		/// <summary>
		/// Rebuilds the table in place. Moved entries are stored under their new keys with
		/// InstanceName updated. When both indices are given, entries whose bracketed index lies
		/// outside the closed range between them are kept unchanged. All other entries are dropped.
		/// E.g. source 2 and target 5 keep indices 0, 1 and 6 upward. Only as many pairs as the
		/// shorter key array holds are used.
		/// </summary>
		internal void MoveSubelements(Hashtable htSubElements, int iSourceColIndex, int iTargetColIndex, object[] prevKeys, object[] newKeys)
		{
			if (prevKeys != null && newKeys != null)
			{
				Hashtable oldSubelementsTable = new Hashtable();
				int iNeededElementsNumber = Math.Min(prevKeys.Length, newKeys.Length);
				object oObject = null;
				GenericVisualElem genericMovedSubElem = null;

				int iLowerColIndex = Math.Min(iSourceColIndex, iTargetColIndex);
				int iUpperColIndex = Math.Max(iSourceColIndex, iTargetColIndex);


				for (int i = 0; i < iNeededElementsNumber; i++)
				{
					if (htSubElements.ContainsKey(prevKeys[i]))
					{
						oObject = htSubElements[prevKeys[i]];
						if (oObject is GenericVisualElem)
						{
							genericMovedSubElem = (GenericVisualElem)oObject;
							genericMovedSubElem.InstanceName = newKeys[i].ToString();
							// Hashtable.Add throws ArgumentException if the same new key appears
							// twice.
							oldSubelementsTable.Add(newKeys[i], genericMovedSubElem);
						}
					}
				}

				if (iSourceColIndex != int.MinValue && iTargetColIndex != int.MinValue)
				{
					string strCurrentKey = null;
					string[] arrAdressParts = null;
					int iColIndex = 0;
					foreach (object key in htSubElements.Keys)
					{
						if (key is string)
						{
							strCurrentKey = (string)key;
							// "Columns.Column.[3].Template" splits into "Columns.Column.", "3" and
							// ".Template", so part 1 holds the index. Keys without brackets, and
							// keys whose part 1 does not parse, are dropped. A kept key that is
							// already present among the moved entries makes Add throw; the empty
							// catch swallows this and that entry is dropped.
							arrAdressParts = strCurrentKey.Split(new Char[] { '[', ']' });
							if (arrAdressParts.Length > 2)
							{
								try
								{
									iColIndex = int.Parse(arrAdressParts[1]);
									if (iColIndex < iLowerColIndex ||
										iColIndex > iUpperColIndex)
									{
										// unchanged
										oldSubelementsTable.Add(strCurrentKey, htSubElements[strCurrentKey]);
									}

								}
								catch
								{
								}
							}
						}
					}
				}

				// Clearing and refilling the same Hashtable keeps the owner's reference to it
				// valid.
				htSubElements.Clear();
				foreach (object key in oldSubelementsTable.Keys)
				{
					htSubElements.Add(key, oldSubelementsTable[key]);
				}
			}
		}
		#endregion

		#region determination of prservable columns

		/// <summary>
		/// Pairs a previous column index with a new one; CompletePreserve is passed on to the merge
		/// actions.
		/// </summary>
		private class ColumnMapping
		{
			private int _iPrevColIndex;
			private int _iNewColIndex;
			private bool _bCompletePreserve;

			internal ColumnMapping(int iPrevColIndex, int iNewColIndex, bool bCompletePreserve)
			{
				_iPrevColIndex = iPrevColIndex;
				_iNewColIndex = iNewColIndex;
				_bCompletePreserve = bCompletePreserve;
			}

			internal int PrevColIndex
			{ 
				get { return _iPrevColIndex; }
			}

			internal int NewColIndex
			{ 
				get { return _iNewColIndex; }
			}

			internal bool CompletePreserve
			{ 
				get { return _bCompletePreserve; }
			}
		}


		#region determine prservable columns
		/// <summary>
		/// When one variable has a base type and the other does not, this returns null, so nothing
		/// is preserved.
		/// </summary>
		private ColumnMapping[] DetermineDeterminePreservableColumns(DataVariableInformation prev, DataVariableInformation curr)
		{
			ColumnMapping[] preservedColumns = null;
			
			if (prev.HasBaseType && curr.HasBaseType) 
			{ 
				preservedColumns = DetermineDeterminePreservableColumnsBase(prev, curr); 
			}
			else if (!prev.HasBaseType && !curr.HasBaseType) 
			{ 
				preservedColumns = DetermineDeterminePreservableColumnsUserDef(prev, curr); 
			}
			return (preservedColumns);
		}

		/// <summary>
		/// Maps the overlap of the two absolute column ranges. E.g. prev first 2 with count 4
		/// covers 2..5, curr first 4 with count 5 covers 4..8; the overlap 4..5 gives two mappings,
		/// 2→0 and 3→1. Full preservation is false here, since 2 ≠ 0. Both indices advance
		/// together, so the flag is the same for every mapping.
		/// </summary>
		private ColumnMapping[] DetermineDeterminePreservableColumnsBase(DataVariableInformation prev, DataVariableInformation curr)
		{
			ColumnMapping[] preservedColumns = null;

			// determine preservable columns
			int iOverlappedMinIndex = Math.Max(prev.FirstColumnIndex, curr.FirstColumnIndex);
			int iOverlappedMaxIndex = Math.Min(prev.FirstColumnIndex - 1 + prev.ColumnCount, curr.FirstColumnIndex + curr.ColumnCount - 1);

			if (iOverlappedMinIndex <= iOverlappedMaxIndex)
			{
				int iOverlappedRange = iOverlappedMaxIndex - iOverlappedMinIndex + 1;
				preservedColumns = new ColumnMapping[iOverlappedRange];

				int iPrevColIndex = iOverlappedMinIndex - prev.FirstColumnIndex;
				int iNewColIndex = iOverlappedMinIndex - curr.FirstColumnIndex;

				bool bFullPreserveAllowed = (iPrevColIndex == iNewColIndex);

				for (int i = 0; i < iOverlappedRange; i++)
				{
					preservedColumns[i] = new ColumnMapping(iPrevColIndex, iNewColIndex, bFullPreserveAllowed);
					iPrevColIndex ++;
					iNewColIndex ++;
				}
			}
			return (preservedColumns);
		}

		/// <summary>
		/// Columns are matched by name and kept only when their types are equal. The order follows
		/// the enumeration of the current names, and the result is null when nothing matches.
		/// </summary>
		private ColumnMapping[] DetermineDeterminePreservableColumnsUserDef(DataVariableInformation prev, DataVariableInformation curr)
		{
			ColumnMapping[] preservedColumns = null;

			// create dictionaries <name, index> for easy find common columns
			Dictionary<string, int> prevColNamesDict = CreateColumnDictionary(prev);
			Dictionary<string, int> currColNamesDict = CreateColumnDictionary(curr);

			List<ColumnMapping> lstPreservableColumns = new List<ColumnMapping>();
			int iPrevColIndex = 0;
			int iNewColIndex = 0;
			TypeClass[] prevColTypes = prev.ColumnTypes;
			TypeClass[] currColTypes = curr.ColumnTypes;

			foreach (string strCurrentKey in currColNamesDict.Keys)
			{
				if (prevColNamesDict.ContainsKey(strCurrentKey))
				{
					iNewColIndex = currColNamesDict[strCurrentKey];
					iPrevColIndex = prevColNamesDict[strCurrentKey];
					// Relies on ColumnTypes being indexed in parallel with ColumnNames.
					if (prevColTypes[iPrevColIndex].Equals(currColTypes[iNewColIndex]))
					{
						lstPreservableColumns.Add(new ColumnMapping(iPrevColIndex, iNewColIndex, true));
					}
				}
			}
			if (lstPreservableColumns.Count > 0)
			{
				preservedColumns = new ColumnMapping[lstPreservableColumns.Count];
				lstPreservableColumns.CopyTo(preservedColumns);
			}
			return (preservedColumns);
		}

		/// <summary>
		/// A null or empty name array gives an empty dictionary; duplicate column names make
		/// Dictionary.Add throw ArgumentException.
		/// </summary>
		private Dictionary<string, int> CreateColumnDictionary(DataVariableInformation dataVarInfo)
		{
			Dictionary<string, int> colNamesDict = new Dictionary<string, int>();
			string[] arrColumnNames = dataVarInfo.ColumnNames;
			if (arrColumnNames != null && arrColumnNames.Length > 0)
			{
				for (int i = 0; i < arrColumnNames.Length; i++)
				{
					colNamesDict.Add(arrColumnNames[i], i);
				}
			}
			return (colNamesDict);
		}

		#endregion
		#endregion
	}
}
