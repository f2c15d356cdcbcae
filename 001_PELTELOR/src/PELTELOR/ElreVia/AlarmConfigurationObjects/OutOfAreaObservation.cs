/*
 * Defines the out-of-area alarm observation. It keeps an expression, a lower bound, an upper bound
 * and an optional hysteresis as text in fields inherited from AreaObservation. Search, content
 * lookup and in-place replacement address these texts by EditorPosition values. Rename and remove
 * refactorings take the same positions from the low byte of a cross-reference position. Code
 * generation negates the inherited alarm condition, and the hysteresis variant joins two limit
 * expressions with OR.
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
    /// No fields are declared here; each member works directly on the four inherited expression
    /// texts.
    /// </summary>
    [TypeGuid("{361C8A6D-AD37-4853-BC6C-FAC83307B13A}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class OutOfAreaObservation : AreaObservation, IOutOfAreaObservation, ISupportsRefactoringRenameOperation, ISupportsRefactoringRemoveOperation
    {
        #region IObservationType Members

        public override string Name
        {
            get { return Strings.OutOfAreaObservation_Name; }
        }

        public override ObservationType Type
        {
            get { return ObservationType.OutOfAreaObservation; }
        }

        /// <summary>
        /// Every read returns a fresh, empty OutOfAreaObservation; nothing from this instance is
        /// copied into it.
        /// </summary>
        public override IObservationType NewInstance
        {
            get { return new OutOfAreaObservation(); }
        }
        #endregion

        #region SearchableObject member
        /// <summary>
        /// Adds a block only for texts that are non-empty, always in the order expression, lower
        /// bound, upper bound, hysteresis. Each block carries its own EditorPosition and the given
        /// table position. An observation with no text yields an empty array.
        /// </summary>
        public override SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
        {
            List<SearchableTextBlock> lstSearchableTextBlocks = new List<SearchableTextBlock>();

            if (!String.IsNullOrEmpty(_stExpression))
            {
                AddSearchableTextBlock(lstSearchableTextBlocks, _stExpression, EditorPosition.OutOfAreaObservationExpression, tablePosition);
            }
            if (!String.IsNullOrEmpty(_stLowerBound))
            {
                AddSearchableTextBlock(lstSearchableTextBlocks, _stLowerBound, EditorPosition.OutOfAreaObservationLowerBound, tablePosition);
            }
            if (!String.IsNullOrEmpty(_stUpperBound))
            {
                AddSearchableTextBlock(lstSearchableTextBlocks, _stUpperBound, EditorPosition.OutOfAreaObservationUpperBound, tablePosition);
            }
            if (!String.IsNullOrEmpty(_stHysteresis))
            {
                AddSearchableTextBlock(lstSearchableTextBlocks, _stHysteresis, EditorPosition.OutOfAreaObservationHysteresis, tablePosition);
            }
            return lstSearchableTextBlocks.ToArray();
        }

        /// <summary>
        /// Looks up the text for one of the four positions. Unmatched positions give String.Empty,
        /// while a matched field is returned as stored and so can be null.
        /// </summary>
        public override string GetContentString(EditorPosition position)
        {
            string stContent = String.Empty;

            switch (position)
            {
                case EditorPosition.OutOfAreaObservationExpression:
                    stContent = _stExpression;
                    break;
                case EditorPosition.OutOfAreaObservationLowerBound:
                    stContent = _stLowerBound;
                    break;
                case EditorPosition.OutOfAreaObservationUpperBound:
                    stContent = _stUpperBound;
                    break;
                case EditorPosition.OutOfAreaObservationHysteresis:
                    stContent = _stHysteresis;
                    break;
            }
            return stContent;
        }

        /// <summary>
        /// Routes the offset, length and replacement text to AlarmCommon.Replace for the one field
        /// matching position, passing that field by reference. Positions outside this type change
        /// nothing, and null is always returned.
        /// </summary>
        public override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, PELTELOR.ElreVia.Core.Objects.IMetaObject moAlarmGroup)
        {
            switch (position)
            {
                case EditorPosition.OutOfAreaObservationExpression:
                    AlarmCommon.Replace(ref _stExpression, nPositionOffset, nLength, stReplacement);
                    break;
                case EditorPosition.OutOfAreaObservationLowerBound:
                    AlarmCommon.Replace(ref _stLowerBound, nPositionOffset, nLength, stReplacement);
                    break;
                case EditorPosition.OutOfAreaObservationUpperBound:
                    AlarmCommon.Replace(ref _stUpperBound, nPositionOffset, nLength, stReplacement);
                    break;
                case EditorPosition.OutOfAreaObservationHysteresis:
                    AlarmCommon.Replace(ref _stHysteresis, nPositionOffset, nLength, stReplacement);
                    break;
            }
            return null;
        }
        #endregion


        #region ISupportsLanguageModelGeneration Members

        /// <summary>
        /// The alarm fires outside the area, so the inherited condition is negated. For a condition
        /// C, the result is the string NOT (C).
        /// </summary>
        public override string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            string stAlarmCondition = GetAlarmCondition(stMessageGuidPragma, tablePosition);
            return String.Format("NOT ({0})", stAlarmCondition);
        }
        #endregion

        #region IHysteresisSupportingObservationType Members

        public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            // Called before the early return, so the check also runs when no hysteresis is set.
            CheckIncompleteConfiguration();

            // An empty or null hysteresis text means no such condition exists, and null is
            // returned.
            if (String.IsNullOrEmpty(_stHysteresis))
                return null;
            string stExpression = GetExpressionPragma(stMessageGuidPragma, tablePosition);
            string stLowerBound = GetLowerBoundExpressionPragma(stMessageGuidPragma, tablePosition);
            string stUpperBound = GetUpperBoundExpressionPragma(stMessageGuidPragma, tablePosition);
            string stHysteresis = GetHysteresisExpressionPragma(stMessageGuidPragma, tablePosition);
            // Unlike the forbidden-area type, each bound here goes to the helper of the same side.
            // The lower bound goes to the lower-limit helper with flag false, and the upper bound
            // goes to the upper-limit helper with flag true. Each helper also gets the raw field
            // text last.
            string stLowerLimitHysteresis = GetLowerLimitHysteresisExpression(stExpression, GetLowerBoundComparisonOperator(false), stHysteresis, stLowerBound, _stLowerBound);
            string stUpperLimitHysteresis = GetUpperLimitHysteresisExpression(stExpression, GetUpperBoundComparisonOperator(true), stHysteresis, stUpperBound, _stUpperBound);
            // Either part suffices: with limit expressions L and U, the result is the string (L)
            // OR (U).
            return String.Format("({0}) OR ({1})", stLowerLimitHysteresis, stUpperLimitHysteresis);
        }
        #endregion

        #region ISupportsRefactoringRenameOperation member

        /// <summary>
        /// Applies the rename to the text chosen by the node's position. The result is true for
        /// every position this type owns, even if the text came back unchanged, and false
        /// otherwise.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bChanged = false;
            // Masking with 0xFF keeps only the low byte, so 0x0A05 selects the field for 0x05 and
            // the upper bits play no part in the choice.
            EditorPosition ePosition = (EditorPosition)(node.Position & 0xFF);
            switch (ePosition)
            {
                case EditorPosition.OutOfAreaObservationExpression:
                    _stExpression = AlarmCommon.Replace(_stExpression, renameOperation, node);
                    bChanged = true;
                    break;
                case EditorPosition.OutOfAreaObservationLowerBound:
                    _stLowerBound = AlarmCommon.Replace(_stLowerBound, renameOperation, node);
                    bChanged = true;
                    break;
                case EditorPosition.OutOfAreaObservationUpperBound:
                    _stUpperBound = AlarmCommon.Replace(_stUpperBound, renameOperation, node);
                    bChanged = true;
                    break;
                case EditorPosition.OutOfAreaObservationHysteresis:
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
        

        #region ISupportsRefactoringRemoveOperation member
        /// <summary>
        /// Delegates to Refactor and never asks for the observation itself to be deleted.
        /// </summary>
        public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            bDeleteObject = false;
            return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }
        /// <summary>
        /// Gives the helper the field selected by the low byte of the position, by reference, so it
        /// can rewrite that text in place. The unmasked position is what gets forwarded, and the
        /// helper's result decides the return value.
        /// </summary>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool bChanged = false;
            long nPosition = node.Position;
            EditorPosition ePosition = (EditorPosition)(nPosition & 0xFF);
            switch (ePosition)
            {
                case EditorPosition.OutOfAreaObservationExpression:
                    // Null or empty texts are not handed to the helper; the method then reports no
                    // change.
                    if (String.IsNullOrEmpty(_stExpression))
                        break;
                    bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stExpression);
                    break;
                case EditorPosition.OutOfAreaObservationLowerBound:
                    if (String.IsNullOrEmpty(_stLowerBound))
                        break;
                    bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stLowerBound);
                    break;
                case EditorPosition.OutOfAreaObservationUpperBound:
                    if (String.IsNullOrEmpty(_stUpperBound))
                        break;
                    bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, nPosition, ref _stUpperBound);
                    break;
                case EditorPosition.OutOfAreaObservationHysteresis:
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
        /// These overrides tell the base class which EditorPosition values this type owns. They
        /// must match the values used in the switches above whenever a field is added or changed.
        /// </summary>
        protected override EditorPosition ExpressionPosition
        {
            get
            {
                return EditorPosition.OutOfAreaObservationExpression;
            }
        }

        protected override EditorPosition LowerBoundExpressionPosition
        {
            get
            {
                return EditorPosition.OutOfAreaObservationLowerBound;
            }
        }

        protected override EditorPosition UpperBoundExpressionPosition
        {
            get
            {
                return EditorPosition.OutOfAreaObservationUpperBound;
            }
        }

        protected override EditorPosition HysteresisExpressionPosition
        {
            get
            {
                return EditorPosition.OutOfAreaObservationHysteresis;
            }
        }
        #endregion
    }

}
