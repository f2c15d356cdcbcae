/*
 * Defines the out-of-area alarm observation. It holds an expression, a lower bound, an upper bound
 * and an optional hysteresis as text, all in fields inherited from AreaObservation. The editor
 * reaches these texts through EditorPosition values for search, content lookup and in-place
 * replacement. Rename and remove refactorings decode the same positions from the low byte of a
 * cross-reference position. For code generation, the inherited alarm condition is returned
 * unchanged, and the hysteresis variant joins two limit expressions with AND.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The class adds no fields of its own; every member below reads or rewrites the four
    /// expression texts it inherits from AreaObservation.
    /// </summary>
    [TypeGuid("{C8EDF587-43AE-4621-874A-8951D23CD687}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class ForbiddenAreaObservation : AreaObservation, IForbiddenAreaObservation, ISupportsRefactoringRenameOperation, ISupportsRefactoringRemoveOperation
    {
        #region IObservationType Members

        public override string Name
        {
            get { return Strings.ForbiddenAreaObservation_Name; }
        }

        public override ObservationType Type
        {
            get { return ObservationType.ForbiddenAreaObservation; }
        }

        /// <summary>
        /// Each read creates a new, empty ForbiddenAreaObservation rather than a copy of this one,
        /// so none of the current texts carry over.
        /// </summary>
        public override IObservationType NewInstance
        {
            get { return new ForbiddenAreaObservation(); }
        }
        #endregion

        #region SearchableObject member
        /// <summary>
        /// Collects one block for each non-empty text, in the fixed order expression, lower bound,
        /// upper bound, hysteresis. Each block is tagged with its own EditorPosition plus the table
        /// position passed in. When all four texts are null or empty, the result is an empty array,
        /// not null.
        /// </summary>
        public override SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
        {
            List<SearchableTextBlock> lstSearchableTextBlocks = new List<SearchableTextBlock>();

            if (!String.IsNullOrEmpty(_stExpression))
            {
                AddSearchableTextBlock(lstSearchableTextBlocks, _stExpression, EditorPosition.ForbiddenAreaObservationExpression, tablePosition);
            }
            if (!String.IsNullOrEmpty(_stLowerBound))
            {
                AddSearchableTextBlock(lstSearchableTextBlocks, _stLowerBound, EditorPosition.ForbiddenAreaObservationLowerBound, tablePosition);
            }
            if (!String.IsNullOrEmpty(_stUpperBound))
            {
                AddSearchableTextBlock(lstSearchableTextBlocks, _stUpperBound, EditorPosition.ForbiddenAreaObservationUpperBound, tablePosition);
            }
            if (!String.IsNullOrEmpty(_stHysteresis))
            {
                AddSearchableTextBlock(lstSearchableTextBlocks, _stHysteresis, EditorPosition.ForbiddenAreaObservationHysteresis, tablePosition);
            }
            return lstSearchableTextBlocks.ToArray();
        }

        /// <summary>
        /// Maps one of the four editor positions to its text. A position belonging to anything else
        /// yields String.Empty, while a matching field is returned as stored, which may itself be
        /// null.
        /// </summary>
        public override string GetContentString(EditorPosition position)
        {
            string stContent = String.Empty;

            switch (position)
            {
                case EditorPosition.ForbiddenAreaObservationExpression:
                    stContent = _stExpression;
                    break;
                case EditorPosition.ForbiddenAreaObservationLowerBound:
                    stContent = _stLowerBound;
                    break;
                case EditorPosition.ForbiddenAreaObservationUpperBound:
                    stContent = _stUpperBound;
                    break;
                case EditorPosition.ForbiddenAreaObservationHysteresis:
                    stContent = _stHysteresis;
                    break;
            }
            return stContent;
        }

        /// <summary>
        /// Passes the field chosen by position by reference to AlarmCommon.Replace, together with
        /// the offset, length and replacement text. A position this type does not own leaves every
        /// field unchanged. The method returns null in every case.
        /// </summary>
        public override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, PELTELOR.ElreVia.Core.Objects.IMetaObject moAlarmGroup)
        {
            switch (position)
            {
                case EditorPosition.ForbiddenAreaObservationExpression:
                    AlarmCommon.Replace(ref _stExpression, nPositionOffset, nLength, stReplacement);
                    break;
                case EditorPosition.ForbiddenAreaObservationLowerBound:
                    AlarmCommon.Replace(ref _stLowerBound, nPositionOffset, nLength, stReplacement);
                    break;
                case EditorPosition.ForbiddenAreaObservationUpperBound:
                    AlarmCommon.Replace(ref _stUpperBound, nPositionOffset, nLength, stReplacement);
                    break;
                case EditorPosition.ForbiddenAreaObservationHysteresis:
                    AlarmCommon.Replace(ref _stHysteresis, nPositionOffset, nLength, stReplacement);
                    break;
            }

            return null;
        }
        #endregion
        #region ISupportsLanguageModelGeneration Members

        /// <summary>
        /// The inherited alarm condition already describes this type's alarm, so it is passed
        /// through without negation or extra wrapping.
        /// </summary>
        public override string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            return GetAlarmCondition(stMessageGuidPragma, tablePosition);
        }
        #endregion

        #region IHysteresisSupportingObservationType Members

        public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            // Runs before the hysteresis check, so the configuration is checked even when the
            // method then returns null.
            CheckIncompleteConfiguration();

            // Without hysteresis text there is no alternative condition, and callers receive null
            // instead of an expression.
            if (String.IsNullOrEmpty(_stHysteresis))
                return null;
            string stExpression = GetExpressionPragma(stMessageGuidPragma, tablePosition);
            string stLowerBound = GetLowerBoundExpressionPragma(stMessageGuidPragma, tablePosition);
            string stUpperBound = GetUpperBoundExpressionPragma(stMessageGuidPragma, tablePosition);
            string stHysteresis = GetHysteresisExpressionPragma(stMessageGuidPragma, tablePosition);
            string stUpperLimitHysteresis = GetUpperLimitHysteresisExpression(stExpression, GetLowerBoundComparisonOperator(true), stHysteresis, stLowerBound, _stLowerBound);
            string stLowerLimitHysteresis = GetLowerLimitHysteresisExpression(stExpression, GetUpperBoundComparisonOperator(false), stHysteresis, stUpperBound, _stUpperBound);
            // Both parts must hold: with limit expressions L and U, the result is the string (L)
            // AND (U).
            return String.Format("({0}) AND ({1})", stUpperLimitHysteresis, stLowerLimitHysteresis);

        }
        #endregion

        #region ISupportsRefactoringRename member
        /// <summary>
        /// Rewrites the text selected by the node's position through AlarmCommon.Replace. True is
        /// reported for any matching position, whether or not the text actually changed, and false
        /// only for positions this type does not own.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bChanged = false;
            // Only the low byte selects the field: a position of 0x1234 is read as 0x34, so higher
            // bits never affect which text is chosen.
            EditorPosition ePosition = (EditorPosition)(node.Position & 0xFF);
            switch (ePosition)
            {
                case EditorPosition.ForbiddenAreaObservationExpression:
                    _stExpression = AlarmCommon.Replace(_stExpression, renameOperation, node);
                    bChanged = true;
                    break;
                case EditorPosition.ForbiddenAreaObservationLowerBound:
                    _stLowerBound = AlarmCommon.Replace(_stLowerBound, renameOperation, node);
                    bChanged = true;
                    break;
                case EditorPosition.ForbiddenAreaObservationUpperBound:
                    _stUpperBound = AlarmCommon.Replace(_stUpperBound, renameOperation, node);
                    bChanged = true;
                    break;
                case EditorPosition.ForbiddenAreaObservationHysteresis:
                    _stHysteresis = AlarmCommon.Replace(_stHysteresis, renameOperation, node);
                    bChanged = true;
                    break;
            }
            return bChanged;
        }

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            return false; //no structured variables here possible
        }
        #endregion
        

        #region ISupportsRefactoringRemove member
        /// <summary>
        /// Removal is handled as an ordinary refactoring of the referenced text; the observation
        /// object itself is never marked for deletion.
        /// </summary>
        public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            bDeleteObject = false;
            return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }
        /// <summary>
        /// Hands the field chosen by the low byte of node.Position to the helper by reference so it
        /// can rewrite the text. The full position, higher bits included, is passed along, and the
        /// result is whatever the helper reports.
        /// </summary>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool bChanged = false;
            long nPosition = node.Position;
            EditorPosition ePosition = (EditorPosition)(nPosition & 0xFF);
            switch (ePosition)
            {
                case EditorPosition.ForbiddenAreaObservationExpression:
                    // Null or empty texts are skipped and leave bChanged false, so the helper is
                    // only called when there is actual text to work on.
                    if (String.IsNullOrEmpty(_stExpression))
                        break;
                    bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stExpression);
                    break;
                case EditorPosition.ForbiddenAreaObservationLowerBound:
                    if (String.IsNullOrEmpty(_stLowerBound))
                        break;
                    bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stLowerBound);
                    break;
                case EditorPosition.ForbiddenAreaObservationUpperBound:
                    if (String.IsNullOrEmpty(_stUpperBound))
                        break;
                    bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stUpperBound);
                    break;
                case EditorPosition.ForbiddenAreaObservationHysteresis:
                    if (String.IsNullOrEmpty(_stHysteresis))
                        break;
                    bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stHysteresis);
                    break;
            }
            return bChanged;
        }
        #endregion

        #region protected properties
        /// <summary>
        /// These overrides report to the base class which EditorPosition values belong to this
        /// type. They are the same four values matched in the switches above, so adding or renaming
        /// a field means updating both places.
        /// </summary>
        protected override EditorPosition ExpressionPosition
        {
            get
            {
                return EditorPosition.ForbiddenAreaObservationExpression;
            }
        }

        protected override EditorPosition LowerBoundExpressionPosition
        {
            get
            {
                return EditorPosition.ForbiddenAreaObservationLowerBound;
            }
        }

        protected override EditorPosition UpperBoundExpressionPosition
        {
            get
            {
                return EditorPosition.ForbiddenAreaObservationUpperBound;
            }
        }

        protected override EditorPosition HysteresisExpressionPosition
        {
            get
            {
                return EditorPosition.ForbiddenAreaObservationHysteresis;
            }
        }
        #endregion
    }
}
