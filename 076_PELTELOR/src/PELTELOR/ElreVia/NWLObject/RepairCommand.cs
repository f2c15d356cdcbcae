using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Enumeration which describes the guessed user action.
	/// </summary>
    public enum GuessAction
    {
        /// <summary>
        /// No user action is guessed. Modifiers should be untouched.
        /// </summary>
        LeaveAsIs = 0,

        /// <summary>
        /// The right hand box in the clipboard was modified. Clear all modifiers to undo this clipboard action.
        /// </summary>
        ClearModifier = 1,

        /// <summary>
        /// The right hand box connenctor in the clipboard was modified. Transfer this modifier to the output connenctor.
        /// to undo this clipboard action.
        /// </summary>
        TransferRight = 2
    }

    /// <summary>
    /// Data needed to repair an item reported by the format check.
    /// </summary>
    public class RepairContext
    {
        #region fields
        /// <summary>
        /// Set only by the constructor; a context does not change after it is created.
        /// </summary>
        long _lItemId;
        long _lParentItemId;
        int _nIndexInParent;
        GuessAction _guessAction;
        string _stHint;
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lItemId">Id of the item to repair.</param>
        /// <param name="IParentItemId">Id of the parent item, -1 if there is none.</param>
        /// <param name="nIndexInParent">Index of the item within its parent.</param>
        /// <param name="guessAction">Guessed user action.</param>
        /// <param name="stHint">Hint shown to the user.</param>
        public RepairContext(long lItemId, long IParentItemId, int nIndexInParent, GuessAction guessAction, string stHint)
        {
            // No validation is done; -1 as parent id is the marker for "no parent" that the repair
            // code checks.
            this._lItemId = lItemId;
            this._lParentItemId = IParentItemId;
            this._nIndexInParent = nIndexInParent;
            this._guessAction = guessAction;
            this._stHint = stHint;
        }
        #endregion

        #region Properties
        public long ItemId
        {
            get { return _lItemId; }
        }

        public long ParentItemId
        {
            get { return _lParentItemId; }
        }

        /// <summary>
        /// Index into the box's input list; the repair checks it against InputItemList.Length
        /// before use.
        /// </summary>
        public int IndexInParent
        {
            get { return _nIndexInParent; }
        }

        public string Hint
        {
            get { return _stHint; }
        }

        public GuessAction GuessAction
        {
            get { return _guessAction; }
        }
        #endregion
    }
}
