/*
 * Applies rename, remove, add-variable and reorder refactorings to an alarm group. Each cross
 * reference is routed either to the group object itself or to one alarm row and then that row's
 * observation type. Perform splits references by position and decodes each editor position into a
 * subelement kind and a row identifier. FindRow turns that identifier into an index in the current
 * Alarms array. A shared set of position IDs keeps each position from being changed by more than
 * one handler across all operation kinds.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
    [TypeGuid("{C8FB61AE-C44B-4486-8B39-D4F8620535B7}")]
    public class AlarmGroupRefactoringSupport : ISupportExternalRefactoring
    {
        #region ISupportExternalRefactoring Members

        /// <summary>
        /// Returns true only for AlarmGroupObject or a subtype with no embedded object types, and
        /// only for the five listed operation interfaces or types implementing them.
        /// </summary>
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            if (typeof(AlarmGroupObject).IsAssignableFrom(objectType))
            {
                if (null == embeddedObjectTypes || 0 == embeddedObjectTypes.Length)
                {
                    return typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation)
                        || typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation)
                        || typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation)
                        || typeof(IRefactoringAddVariableOperation).IsAssignableFrom(operation)
                        || typeof(IRefactoringReorderVariablesOperation).IsAssignableFrom(operation)
                        ;
                }
            }

            return false;
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            // Position IDs already handled, shared by the rename, remove and generic blocks so a
            // position is changed at most once.
            Dictionary<long, object> dictRenamedPositionIds = new Dictionary<long, object>();
            IDictionary<long, ICrossRefCollection> dictCrossRefs = crossReferences.SplitByPositionId();
            AlarmGroupObject alarmGroupObject = mo.Object as AlarmGroupObject;
            bool bResult = false;

            // Without the IRefactoringHelper3 form of the service helper nothing is done and false
            // is returned.
            IRefactoringHelper3 helper3 = APEnvironment.RefactoringService.Helper as IRefactoringHelper3;

            if (null != helper3)
            {
                foreach (ICrossRefCollection itemCrossRefCol in dictCrossRefs.Values)
                {
                    if (itemCrossRefCol == null)
                    {
                        continue;
                    }

                    foreach (ICrossReferenceNode itemRef in itemCrossRefCol)
                    {
                        // Remove and Refactor calls get a collection holding just this node and
                        // its operation.
                        ICrossRefCollection crossRefCollection = helper3.CreateCrossRefCollection(new ICrossReferenceNode[] { itemRef }, itemCrossRefCol[itemRef]);

                        long positionId = PositionHelper.CombinePosition(itemRef.Position, itemRef.PositionOffset);
                        // The raw position is kept because the remove and generic blocks compare
                        // it against GlobalTextList before looking at the subelement.
                        EditorPosition ep = (EditorPosition)itemRef.Position;
                        EmbeddedSubelement embeddedSubElement = EmbeddedSubelement.None;
                        int nSubelementIdentifier = 0;
                        byte nAttributeIdentifier = 0;

                        // Decoding yields the subelement kind, the row identifier that FindRow
                        // resolves, and the attribute identifier passed to alarm renames.
                        CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(ep, out embeddedSubElement, out nSubelementIdentifier, out nAttributeIdentifier);

                        IRefactoringRenameOperation renameOperation = itemCrossRefCol[itemRef] as IRefactoringRenameOperation;

                        if (null != renameOperation)
                        {
                            ISupportsRefactoringRenameOperation supports = null;

                            switch (embeddedSubElement)
                            {
                                // With no subelement, the rename goes to the group object itself.
                                // The position is recorded whatever Rename returns, so a rename
                                // that reports no change still blocks other handlers for that
                                // position.
                                case EmbeddedSubelement.None:
                                    supports = alarmGroupObject;
                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId))
                                    {
                                        bResult |= supports.Rename(renameOperation, itemRef);
                                        dictRenamedPositionIds.Add(positionId, null);
                                    }
                                    break;
                                case EmbeddedSubelement.AlarmConfiguration_Alarms:
                                    // FindRow returns -1 when no alarm matches, and the reference
                                    // is then skipped.
                                    int rowIndex = FindRow(nSubelementIdentifier, alarmGroupObject);
                                    if (0 <= rowIndex)
                                    {
                                        IAlarm[] alarms = alarmGroupObject.Alarms;
                                        supports = alarms[rowIndex] as ISupportsRefactoringRenameOperation;

                                        if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId))
                                        {
                                            // The alarm receives the attribute identifier and
                                            // claims the position only on success. The observation
                                            // type is tried only if the alarm did not claim it,
                                            // and it claims the position regardless of its own
                                            // result.
                                            if (supports.Rename(renameOperation, itemRef, nAttributeIdentifier))
                                            {
                                                dictRenamedPositionIds.Add(positionId, null);
                                                bResult = true;
                                            }
                                        }

                                        supports = alarms[rowIndex].ObservationType as ISupportsRefactoringRenameOperation;

                                        if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId))
                                        {
                                            bResult |= supports.Rename(renameOperation, itemRef);
                                            dictRenamedPositionIds.Add(positionId, null);
                                        }
                                    }
                                    break;
                            }
                        }

                        if (itemCrossRefCol[itemRef] is IRefactoringRemoveVariableOperation)
                        {
                            bool bSuccess = false;
                            ISupportsRefactoringRemoveOperation supports = null;

                            // For removals, the GlobalTextList position is routed to the group
                            // itself instead of through the subelement switch.
                            if (ep == EditorPosition.GlobalTextList)
                            {
                                supports = alarmGroupObject;
                                if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Remove(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef, out bSuccess))
                                {
                                    dictRenamedPositionIds.Add(positionId, null);
                                    bResult = true;
                                }
                            }
                            else
                            {
                                // Only the Alarms subelement is handled here; any other kind
                                // leaves the reference untouched.
                                switch (embeddedSubElement)
                                {
                                    case EmbeddedSubelement.AlarmConfiguration_Alarms:
                                        int rowIndex = FindRow(nSubelementIdentifier, alarmGroupObject);
                                        if (0 <= rowIndex)
                                        {
                                            IAlarm[] alarms = alarmGroupObject.Alarms;
                                            supports = alarms[rowIndex] as ISupportsRefactoringRemoveOperation;

                                            if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Remove(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef, out bSuccess))
                                            {
                                                dictRenamedPositionIds.Add(positionId, null);
                                                bResult = true;
                                            }

                                            // Same alarm-then-observation-type order as rename.
                                            // The observation type records the position even when
                                            // Remove returns false.
                                            supports = alarms[rowIndex].ObservationType as ISupportsRefactoringRemoveOperation;

                                            if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId))
                                            {
                                                bResult |= supports.Remove(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef, out bSuccess);
                                                dictRenamedPositionIds.Add(positionId, null);
                                            }
                                        }
                                        break;
                                }
                            }
                        }

                        // Add and reorder share one generic Refactor path with the same routing.
                        // GlobalTextList goes to the group; otherwise the alarm row is tried, then
                        // its observation type.
                        if ((itemCrossRefCol[itemRef] is IRefactoringAddVariableOperation)
                            || (itemCrossRefCol[itemRef] is IRefactoringReorderVariablesOperation))
                        {
                            ISupportsGenericRefactoringOperation supports = null;

                            if (ep == EditorPosition.GlobalTextList)
                            {
                                supports = alarmGroupObject;
                                if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Refactor(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef))
                                {
                                    dictRenamedPositionIds.Add(positionId, null);
                                    bResult = true;
                                }
                            }
                            else
                            {
                                switch (embeddedSubElement)
                                {
                                    case EmbeddedSubelement.AlarmConfiguration_Alarms:
                                        int rowIndex = FindRow(nSubelementIdentifier, alarmGroupObject);
                                        if (0 <= rowIndex)
                                        {
                                            IAlarm[] alarms = alarmGroupObject.Alarms;
                                            supports = alarms[rowIndex] as ISupportsGenericRefactoringOperation;

                                            if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Refactor(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef))
                                            {
                                                dictRenamedPositionIds.Add(positionId, null);
                                                bResult = true;
                                            }

                                            supports = alarms[rowIndex].ObservationType as ISupportsGenericRefactoringOperation;

                                            if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId))
                                            {
                                                bResult |= supports.Refactor(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef);
                                                dictRenamedPositionIds.Add(positionId, null);
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // True if any handler reported a change.
            return bResult;
        }

        /// <summary>
        /// Linear search for the first alarm whose ID hash equals the decoded row identifier, so
        /// the row is matched by identity rather than by array position. Alarms with a null ID are
        /// passed over, and a null Alarms array or no match gives -1. For ID hashes [11, 42, 7] and
        /// identifier 42 the loop stops at i = 1 and returns 1. If two IDs share a hash, the
        /// earlier row wins.
        /// </summary>
        private int FindRow(int iRowIdentifier, AlarmGroupObject alarmGroupObject)
        {
            int iResultIndex = -1;

            IAlarm[] arrAlarms = alarmGroupObject.Alarms;
            if (null != arrAlarms)
            {
                bool bFound = false;
                int i = 0;
                while (!bFound && (i < arrAlarms.Length))
                {
                    if (arrAlarms[i].ID != null)
                    {
                        // When this runs, bFound is still false, because the loop ends on the
                        // first match.
                        bFound = (iRowIdentifier == arrAlarms[i].ID.GetHashCode());
                    }

                    if (bFound)
                    {
                        iResultIndex = i;
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            return iResultIndex;
        }
    }
    #endregion
}
