/*
 * Adds or removes a force statement in the code that the breakpoint on a CFC element executes. The
 * constructor resolves the application and finds the breakpoint whose position belongs to the
 * element. Redo then edits that breakpoint's CodeToExecute, or creates a new breakpoint carrying
 * only the statement, and sets it again through the breakpoint manager. Everything is skipped when
 * no breakpoint manager is available.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Implements the adding or removing of a force statement in the breakpoint of an element.
    /// </summary>
    class ForceValueAction : AbstractAction
    {
        long _nElementId;
        long _nPinId;
        string _stStatement;
        bool _bRemovePreparation;
        GfxEdAdapter _adapter;
        IBP4 _existingBP;
        IBP4 _createdBP;
        Guid _appGuid;

        public ForceValueAction(IHost host, GfxEdAdapter adapter, long nElementId, long nPinId, string stStatement, bool bRemove) :
            base(host)
        {
            // An empty statement is rejected, because Redo uses it both as code and to derive its
            // key.
            if (string.IsNullOrEmpty(stStatement))
                throw new ArgumentNullException("stStatement");
            if (adapter == null)
                throw new ArgumentNullException("adapter");
            _nElementId = nElementId;
            _nPinId = nPinId;
            _stStatement = stStatement;
            _bRemovePreparation = bRemove;
            _adapter = adapter;
            _appGuid = Common.GetApplicationGuid(_host.ProjectHandle, _host.ObjectGuid);
            // With no breakpoint manager the list is null and the loop runs over an empty array,
            // so _existingBP stays null.
            IBP[] bpList = APEnvironment.BPMgrOrNull?.GetBreakpoints(_appGuid, _host.ProjectHandle, _host.ObjectGuid);
            foreach (IBP iBP in bpList ?? new IBP[0])
            {
                // The position packs the element id together with a short; only the id is
                // compared, and the first match wins.
                PositionHelper.SplitPosition(iBP.Position, out long id, out short _);
                if (id == _nElementId)
                {
                    //the breakpoint belonging to this element already exists
                    _existingBP = iBP as IBP4;
                    break;
                }
            }
        }

        #region IAction Members

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Undo()
        {
            return -1;
        }

        public override object Redo()
        {
            if (APEnvironment.BPMgrOrNull != null)
            {
                ICFCItem item = _host.ImplementationObject.Find(_nPinId);
                //add statement for this pin
                if (!_bRemovePreparation)
                {
                    if (_existingBP == null)
                    {
                        // A new breakpoint gets the statement as its only code to execute, with
                        // hit counting disabled.
                        _createdBP = APEnvironment.BPMgrOrNull.CreateBreakpoint(_appGuid, _host.ProjectHandle, _host.ObjectGuid, _nElementId, new string[0], null, HitCountCondition.Disabled, 0, true, string.Empty, _stStatement, string.Empty);
                        SetBreakpoint(_createdBP);
                    }
                    else
                    {
                        // The key is the text before the character that precedes :=; for "x := 5;"
                        // IndexOf gives 2, so the key is "x".
                        string key = _stStatement.Substring(0, _stStatement.IndexOf(":=")-1);
                        // replace the statement if it still exist.
                        if (!string.IsNullOrEmpty(_existingBP.CodeToExecute) && _existingBP.CodeToExecute.Contains(key))
                        {
                            // The earlier statement for the same key is dropped, from its start
                            // through the next semicolon, before the new statement is appended.
                            _existingBP.CodeToExecute = RemoveStatementFromCode(key, _existingBP.CodeToExecute);
                        }
                        if (!string.IsNullOrEmpty(_existingBP.CodeToExecute))
                        {
                            // Statements are kept one per line, and the new one goes last.
                            string newCodeToExecute = _existingBP.CodeToExecute + Environment.NewLine + _stStatement;
                            _existingBP.CodeToExecute = newCodeToExecute;
                        }
                        else
                        {
                            _existingBP.CodeToExecute = _stStatement;
                        }
                        SetBreakpoint(_existingBP);
                        _adapter.AdaptOnlineMode();
                    }
                }
                else // remove statement if there is one existing
                {
                    // Only an exact statement already present in the code is removed; otherwise
                    // nothing changes.
                    if (_existingBP != null && _existingBP.CodeToExecute.Contains(_stStatement))
                    {
                        _existingBP.CodeToExecute = RemoveStatementFromCode(_stStatement, _existingBP.CodeToExecute);
                        //the removed statement can be the only existing statement or the one of more than one, so if there is no single statement left, then remove the breakpoint.
                        if (string.IsNullOrEmpty(_existingBP.CodeToExecute))
                            APEnvironment.BPMgrOrNull.ClearBreakpoint(_existingBP);
                        else
                        {
                            SetBreakpoint(_existingBP);
                            _adapter.AdaptOnlineMode();
                        }
                    }
                }
                // Returns the pin id whenever the manager exists, whichever branch ran, and -1
                // otherwise.
                return _nPinId;
            }
            return -1;
        }
        #endregion

        private void SetBreakpoint(IBP breakpoint)
        {
            // When the manager accepts the breakpoint, it is disabled and then enabled again,
            // which leaves it enabled.
            if (APEnvironment.BPMgrOrNull.SetBreakpoint(breakpoint))
            {
                APEnvironment.BPMgrOrNull.DisableBreakpoint(breakpoint);
                APEnvironment.BPMgrOrNull.EnableBreakpoint(breakpoint);
            }
        }

        /// <summary>
        /// Cuts stStatement from its first occurrence up to and including the next semicolon, then
        /// trims trailing whitespace. For code "a := 1;" followed by a line break and "b := 2;",
        /// removing "a" deletes the first seven characters and leaves the line break and "b := 2;".
        /// </summary>
        private string RemoveStatementFromCode(string stStatement, string stCode)
        {
            //get the index of the statement in code
            int nStart = stCode.IndexOf(stStatement);
            //get the index of the next semicolon
            int nSemiColonIndex = stCode.IndexOf(';', nStart);
            //get number of char to remove
            return stCode.Remove(nStart, (nSemiColonIndex - nStart) + 1).TrimEnd();
        }
    }
}
