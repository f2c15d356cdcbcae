/*
 * Applies rename, remove, add-variable and reorder refactorings to alarm class objects by handing
 * each cross reference to the notification action it points into. Perform splits the references by
 * position and decodes each editor position into a subelement kind and an action index. It then
 * offers the operation first to the action's Executable and then to the action itself. A shared
 * set of position IDs limits each position to one handler across all operation kinds. Actions
 * whose removal succeeded are deleted from the class only after every reference has been
 * processed.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring
{
    [TypeGuid("{1A1B50C5-D33B-4F1B-ADD3-95683C0E486B}")]
    public class AlarmClassRefactoringSupport : ISupportExternalRefactoring
    {
        #region ISupportExternalRefactoring Members

        /// <summary>
        /// Returns true only for AbstractAlarmClassObject or a subtype with no embedded object
        /// types. The operation must be one of the five listed interfaces or a type implementing
        /// one of them.
        /// </summary>
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            if (typeof(AbstractAlarmClassObject).IsAssignableFrom(objectType))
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
            // Position IDs already changed. An entry here stops every later handler, in any of the
            // three operation blocks, from touching that position again.
            Dictionary<long, object> dictRenamedPositionIds = new Dictionary<long, object>();
            IDictionary<long, ICrossRefCollection> dictCrossRefs = crossReferences.SplitByPositionId();
            AbstractAlarmClassObject abstractAlarmClass = mo.Object as AbstractAlarmClassObject;
            bool bResult = false;

            // If the service helper lacks the IRefactoringHelper3 form, nothing is done and false
            // is returned.
            IRefactoringHelper3 helper3 = APEnvironment.RefactoringService.Helper as IRefactoringHelper3;

            if (null != helper3)
            {
                // Indices of notification actions to delete, kept as a set so each index is
                // removed once.
                Dictionary<int, object> dictNotificationActionIdentifiers = new Dictionary<int, object>();

                foreach (ICrossRefCollection itemCrossRefCol in dictCrossRefs.Values)
                {
                    if (itemCrossRefCol == null)
                    {
                        continue;
                    }

                    foreach (ICrossReferenceNode itemRef in itemCrossRefCol)
                    {
                        // Remove and generic refactor calls receive a collection holding only this
                        // node and its operation, not the whole group for the position.
                        ICrossRefCollection crossRefCollection = helper3.CreateCrossRefCollection(new ICrossReferenceNode[] { itemRef }, itemCrossRefCol[itemRef]);

                        // Position and offset combined form the key checked against
                        // dictRenamedPositionIds.
                        long positionId = PositionHelper.CombinePosition(itemRef.Position, itemRef.PositionOffset);
                        EmbeddedSubelement embeddedSubElement = EmbeddedSubelement.None;
                        int nSubelementIdentifier = 0;
                        int nSubelementIdentifier2 = 0;
                        int nSubelementValue = 0;
                        byte nAttributeIdentifier = 0;

                        // The first decode yields the subelement kind, the action index used by
                        // the Developer case, and the attribute identifier.
                        CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition((EditorPosition)itemRef.Position, out embeddedSubElement, out nSubelementIdentifier, out nAttributeIdentifier);

                        // For DeveloperAttributes positions the position is decoded again with the
                        // overload that yields nSubelementIdentifier2, which then selects the
                        // notification action. This second decode also overwrites the attribute
                        // identifier.
                        if (EmbeddedSubelement.NotificationActions_DeveloperAttributes == embeddedSubElement)
                        {
                            CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition((EditorPosition)itemRef.Position, out embeddedSubElement, out nSubelementIdentifier2, out nSubelementValue, out nAttributeIdentifier);
                        }

                        IRefactoringRenameOperation renameOperation = itemCrossRefCol[itemRef] as IRefactoringRenameOperation;

                        if (null != renameOperation)
                        {
                            ISupportsRefactoringRenameOperation supports;

                            // Subelement kinds other than the two cases leave the reference
                            // untouched.
                            switch (embeddedSubElement)
                            {
                                case EmbeddedSubelement.NotificationActions_Developer:
                                    IAlarmNotificationAction notificationAction = abstractAlarmClass.NotificationActions[nSubelementIdentifier];

                                    // The Executable is tried first. The action itself, which also
                                    // receives the attribute identifier, gets a turn only if the
                                    // Executable did not claim the position. A position is
                                    // recorded only when Rename returns true, so a false result
                                    // leaves it open for the next handler.
                                    supports = notificationAction.Executable as ISupportsRefactoringRenameOperation;

                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Rename(renameOperation, itemRef))
                                    {
                                        bResult = true;
                                        dictRenamedPositionIds.Add(positionId, null);
                                    }

                                    supports = notificationAction as ISupportsRefactoringRenameOperation;

                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Rename(renameOperation, itemRef, nAttributeIdentifier))
                                    {
                                        bResult = true;
                                        dictRenamedPositionIds.Add(positionId, null);
                                    }

                                    break;
                                // At attribute positions only the Executable is offered the
                                // rename, and without the attribute identifier.
                                case EmbeddedSubelement.NotificationActions_DeveloperAttributes:
                                    supports = abstractAlarmClass.NotificationActions[nSubelementIdentifier2].Executable as ISupportsRefactoringRenameOperation;

                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Rename(renameOperation, itemRef))
                                    {
                                        bResult = true;
                                        dictRenamedPositionIds.Add(positionId, null);
                                    }
                                    break;
                            }
                        }

                        // The three operation checks are separate ifs. An operation object
                        // matching several interfaces is offered to each block in turn, limited
                        // only by the shared position set.
                        if (itemCrossRefCol[itemRef] is IRefactoringRemoveVariableOperation)
                        {
                            bool bSuccess = false;
                            ISupportsRefactoringRemoveOperation supports = null;

                            switch (embeddedSubElement)
                            {
                                case EmbeddedSubelement.NotificationActions_Developer:
                                    IAlarmNotificationAction notificationAction = abstractAlarmClass.NotificationActions[nSubelementIdentifier];

                                    supports = notificationAction.Executable as ISupportsRefactoringRemoveOperation;

                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Remove(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef, out bSuccess))
                                    {
                                        bResult = true;
                                        dictRenamedPositionIds.Add(positionId, null);

                                        // Only an Executable removal that returns true and also
                                        // reports bSuccess queues the whole action for deletion.
                                        // The action-level remover below never queues it.
                                        if (bSuccess && !dictNotificationActionIdentifiers.ContainsKey(nSubelementIdentifier))
                                        {
                                            dictNotificationActionIdentifiers.Add(nSubelementIdentifier, null);
                                        }
                                    }

                                    supports = notificationAction as ISupportsRefactoringRemoveOperation;

                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Remove(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef, out bSuccess))
                                    {
                                        bResult = true;
                                        dictRenamedPositionIds.Add(positionId, null);
                                    }

                                    break;
                                case EmbeddedSubelement.NotificationActions_DeveloperAttributes:
                                    // Removals at attribute positions never queue the action for
                                    // deletion.
                                    supports = abstractAlarmClass.NotificationActions[nSubelementIdentifier2].Executable as ISupportsRefactoringRemoveOperation;

                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Remove(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef, out bSuccess))
                                    {
                                        bResult = true;
                                        dictRenamedPositionIds.Add(positionId, null);
                                    }

                                    break;
                            }
                        }

                        // Add and reorder share one generic Refactor call, using the same
                        // Executable-then-action order as rename and remove.
                        if ((itemCrossRefCol[itemRef] is IRefactoringAddVariableOperation)
                            || (itemCrossRefCol[itemRef] is IRefactoringReorderVariablesOperation))
                        {
                            ISupportsGenericRefactoringOperation supports = null;

                            switch (embeddedSubElement)
                            {
                                case EmbeddedSubelement.NotificationActions_Developer:
                                    IAlarmNotificationAction notificationAction = abstractAlarmClass.NotificationActions[nSubelementIdentifier];

                                    supports = notificationAction.Executable as ISupportsGenericRefactoringOperation;

                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Refactor(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef))
                                    {
                                        bResult = true;
                                        dictRenamedPositionIds.Add(positionId, null);
                                    }

                                    supports = notificationAction as ISupportsGenericRefactoringOperation;

                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Refactor(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef))
                                    {
                                        bResult = true;
                                        dictRenamedPositionIds.Add(positionId, null);
                                    }

                                    break;
                                case EmbeddedSubelement.NotificationActions_DeveloperAttributes:
                                    supports = abstractAlarmClass.NotificationActions[nSubelementIdentifier2].Executable as ISupportsGenericRefactoringOperation;

                                    if ((null != supports) && !dictRenamedPositionIds.ContainsKey(positionId) && supports.Refactor(helper3, refactoringEvent, crossRefCollection, mo.ObjectGuid, itemRef))
                                    {
                                        bResult = true;
                                        dictRenamedPositionIds.Add(positionId, null);
                                    }

                                    break;
                            }
                        }
                    }
                }

                // Deletion waits until all references are handled because the decoded indices
                // refer to the list as it was. Keys are sorted and removed from the highest down,
                // so each removal leaves the lower pending indices valid: queued {4, 1, 2} are
                // removed as 4, then 2, then 1.
                if (0 < dictNotificationActionIdentifiers.Count)
                {
                    List<int> sortedKeys = new List<int>();

                    sortedKeys.AddRange(dictNotificationActionIdentifiers.Keys);
                    sortedKeys.Sort();

                    int[] arr = sortedKeys.ToArray();
                    for (int i = arr.Length-1; 0 <= i; i--)
                    {
                        abstractAlarmClass.RemoveNotificationActionAt(arr[i]);
                    }
                }
            }

            // True if any handler reported a change.
            return bResult;
        }

        #endregion
    }
}
