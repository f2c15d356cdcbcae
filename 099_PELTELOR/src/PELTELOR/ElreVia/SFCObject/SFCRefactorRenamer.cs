/*
 * Applies pending rename operations to the texts of sfc elements reached by the base visitor: the
 * name text of transitions and action associations, and the entry, exit and main action texts of
 * steps. Each text is looked up by its id in the shared dictionary, and Change rewrites the ranges
 * recorded in that id's cross-reference nodes. A result is written back only when something
 * changed, and only then is the refactorer marked as modified.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Renames referenced identifiers in the visited sfc objects.
	/// </summary>
	internal class SFCRefactorRenamer : AbstractSFCRefactorer
	{
		#region constructors
        /// <summary>
        /// Creates an instance.
        /// The keys in <paramref name="dict"/> are IDs of declarations.
        /// </summary>
		internal SFCRefactorRenamer(IDictionary<long, ICrossRefCollection> dict)
            : base(dict)
        {
        }

        #endregion // constructors

        #region methods

        /// <summary>
        /// Checks whether the source text matches the expected text for replacement.
        /// </summary>
        /// <param name="stSourceText">The text in the ST.</param>
        /// <param name="stExpectedText">The expected old text.</param>
        /// <param name="nPositionOffset">The position to be changed.</param>
        /// <param name="nLength">The length to be changed.</param>
        private bool ChangeTextPossible(string stSourceText, string stExpectedText, short nPositionOffset, int nLength)
        {
            // Keeps Substring within bounds: with text of length 10, offset 7 and length 4, 11
            // characters are needed, so the method returns false instead of throwing.
            if (stSourceText.Length >= nPositionOffset + nLength)
            {
                var substring = stSourceText.Substring(nPositionOffset, nLength);
                // Case is ignored, so the text 'Motor' matches an expected old name 'MOTOR'.
                return string.Equals(substring, stExpectedText, StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }
        /// <summary>
        /// Returns the text for element lId with its renames applied; bChanged is true once any
        /// range was replaced, and an id with no dictionary entry returns the input unchanged.
        /// </summary>
        private string Change(long lId, string st, out bool bChanged)
        {
            ICrossRefCollection col;
            bChanged = false;
            string result = st;
            if (_dict.TryGetValue(lId, out col))
            {
                foreach (ICrossReferenceNode node in col)
                {
                    // Only nodes whose operation is a rename are used; other operation kinds are
                    // skipped.
                    var op = col[node] as IRefactoringRenameOperation;
                    if (op != null)
                    {
                        string stNewText = op.NewName;
                        string stOldText = op.OldName;
                        // Nodes with import access are never rewritten.
                        if (node.AccessInfo.Access != AccessFlag.Import)
                        {
                            var node2 = node as ICrossReferenceNode2;
                            // A shadowed node works on ShadowedOldText rather than the running
                            // result, so result becomes that shadowed text with ShadowedNewText
                            // inserted; an empty or null ShadowedNewText skips the node.
                            if (node2 != null && node2.Shadowed)
                            {
                                string stNewName = node2.ShadowedNewText;
                                if (!string.IsNullOrEmpty(stNewName))
                                {
                                    string stNewString = node2.ShadowedOldText;
                                    // The check compares against the old name: the shadowed text
                                    // must still hold the old identifier at this range.
                                    if (ChangeTextPossible(stNewString, stOldText, node.PositionOffset, node.Length))
                                    {
                                        stNewString = stNewString.Remove(node.PositionOffset, node.Length);
                                        result = stNewString.Insert(node.PositionOffset, stNewName);
                                        bChanged = true;
                                    }
                                }
                            }
                            else if (node.MatchType.HasFlag(CrossReferenceMatchType.Identifier))
                            {
                                var stTemp = result;
                                if (ChangeTextPossible(stTemp, stOldText, node.PositionOffset, node.Length))
                                {
                                    // Remove then Insert at one offset swaps the range: 'A := Old
                                    // + 1' with offset 5, length 3 and new name 'NewVar' gives 'A
                                    // := NewVar + 1'.
                                    stTemp = stTemp.Remove(node.PositionOffset, node.Length);
                                    result = stTemp.Insert(node.PositionOffset, stNewText);
                                    bChanged = true;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region ISFCElementVisitor Members

        protected override void Process(ISFCTransition sfctrans)
        {
            bool bChange;
            var stResult = Change(sfctrans.Name.Id, sfctrans.Name.Value.Value, out bChange);
            if (bChange) {
                sfctrans.Name.Value.Value = stResult;
                _bModified = true;
            }
        }

        protected override void Process(ISFCActionAssociation sfcaa)
        {
            bool bChange;
            var stResult = Change(sfcaa.Name.Id, sfcaa.Name.Value.Value, out bChange);
            if (bChange)
            {
                sfcaa.Name.Value.Value = stResult;
                _bModified = true;
            }
        }

        /// <summary>
        /// Each action text is looked up under its own id and written back on its own; bChange is
        /// reassigned by every Change call, so one action's result does not decide another's
        /// write-back.
        /// </summary>
        protected override void Process(ISFCStep sfcstep)
        {
            bool bChange;
            var stResult = Change(sfcstep.EntryAction.Id, sfcstep.EntryAction.Value.Value, out bChange);
            if (bChange)
            {
                sfcstep.EntryAction.Value.Value = stResult;
                _bModified = true;
            }
            stResult = Change(sfcstep.ExitAction.Id, sfcstep.ExitAction.Value.Value, out bChange);
            if (bChange)
            {
                sfcstep.ExitAction.Value.Value = stResult;
                _bModified = true;
            }
            stResult = Change(sfcstep.MainAction.Id, sfcstep.MainAction.Value.Value, out bChange);
            if (bChange)
            {
                sfcstep.MainAction.Value.Value = stResult;
                _bModified = true;
            }
        }

		#endregion
	}
}
