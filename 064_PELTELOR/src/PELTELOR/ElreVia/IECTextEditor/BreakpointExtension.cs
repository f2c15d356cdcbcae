using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Shared cache logic for breakpoint painting. Active breakpoints are grouped per line, and
    /// lines that can take a breakpoint are kept in a set. Both caches are null until the next
    /// paint rebuilds them.
    /// </summary>
    abstract class BreakpointExtension : TextAreaExtension
    {
        /// <summary>
        /// The text editor.
        /// </summary>
        protected IECTextEditor _textEditor;

        /// <summary>
        /// Cached per-line breakpoint information from <see cref="PELTELOR.ElreVia.Breakpoints.IBPManager"/>.
        /// </summary>
        protected LDictionary<int,LList<IBP>> _activeBreakpointsPerLine;

        /// <summary>
        /// Cached valid breakpoint information per line.
        /// </summary>
        protected LHashSet<int> _validBreakpointLines;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="textEditor">The text editor.</param>
        public virtual void Initialize(IECTextEditor textEditor)
        {
            if (textEditor == null) throw new ArgumentNullException("textEditor");

            _textEditor = textEditor;

            APEnvironment.BPMgr.BreakpointSet += OnBreakpointSet;
            APEnvironment.BPMgr.BreakpointCleared += OnBreakpointCleared;
            APEnvironment.BPMgr.BreakpointChanged += OnBreakpointChanged;
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        public virtual void Uninitialize()
        {
            APEnvironment.BPMgr.BreakpointSet -= OnBreakpointSet;
            APEnvironment.BPMgr.BreakpointCleared -= OnBreakpointCleared;
            APEnvironment.BPMgr.BreakpointChanged -= OnBreakpointChanged;
        }

        /// <summary>
        /// Invalidates the internal caches.
        /// </summary>
        /// <param name="activeBreakpoints">if set to <c>true</c> [active breakpoints].</param>
        /// <param name="validBreakpoints">if set to <c>true</c> [valid breakpoints].</param>
        public void Invalidate(bool activeBreakpoints, bool validBreakpoints)
        {
            if (activeBreakpoints)
                _activeBreakpointsPerLine = null;
            if (validBreakpoints)
                _validBreakpointLines = null;
            _textEditor.SynEdControl.MarginArea.Repaint();
        }

        /// <summary>
        /// Gets the active breakpoints for that line.
        /// </summary>
        /// <param name="nPhysicalLine">The physical line.</param>
        /// <returns>The active breakpoints for that line.</returns>
        protected IEnumerable<IBP> GetActiveBreakpoints(int nPhysicalLine)
        {
            // The cache is rebuilt only when null. It is set to an empty dictionary first, so when
            // offline the result stays empty until the next invalidation.
            if (_activeBreakpointsPerLine == null)
            {
                _activeBreakpointsPerLine = new LDictionary<int, LList<IBP>>();
                if (_textEditor.OnlineState.OnlineApplication != Guid.Empty)
                {
                    var activeBreakpoints = APEnvironment.BPMgr.GetBreakpoints
                        (_textEditor.OnlineState.OnlineApplication, _textEditor.ProjectHandle, _textEditor.ObjectGuid);
                    Debug.Assert(activeBreakpoints != null);
                    long nPosition; int nLength;
                    // The implicit return only counts if the manager reports a position for it and
                    // the editor does not hide it.
                    var bImplicitReturn = APEnvironment.BPMgr.GetImplicitReturnPosition
                        (_textEditor.ProjectHandle, _textEditor.ObjectGuid, out nPosition, out nLength) && !_textEditor.IsImplictReturnHiddden;
                    var textDocument = _textEditor.GetTextDocument(bToModify:false);
                    Debug.Assert(textDocument != null);
                    foreach (var bp in activeBreakpoints)
                    {
                        if (bImplicitReturn && nPosition == bp.Position)
                        {
                            // Special case: a breakpoint position exactly on the end of the ST text.
                            // In ST, this can only be an implicit return, which is always just after the end of the text.
                            // When we receive such a position, it actually refers to the end of the implicit return,
                            // which is also the end of the complete body, i.e. translate it into a breakpoint on the last line.
                            LList<IBP> lli;
                            // The last line is LineCount - 1, so a breakpoint on the implicit
                            // return is grouped with any breakpoints already on that line.
                            if (!_activeBreakpointsPerLine.TryGetValue(_textEditor.SynEdControl.Buffer.LineCount - 1, out lli))
                            {
                                lli = new LList<IBP>();
                                _activeBreakpointsPerLine[_textEditor.SynEdControl.Buffer.LineCount - 1] = lli;
                            }

                            lli.Add(bp);
                            // Skips the id lookup, because this position does not correspond to a
                            // line id in the document.
                            continue;
                        }

                        long nBPId; short nOffset;
                        PositionHelper.SplitPosition(bp.Position, out nBPId, out nOffset);
                        var line = textDocument.FindLineById(nBPId);
                        if (line >= 0)
                        {
                            LList<IBP> lli;
                            if (!_activeBreakpointsPerLine.TryGetValue(line, out lli))
                            {
                                lli = new LList<IBP>();
                                _activeBreakpointsPerLine[line] = lli;
                            }
                            lli.Add(bp);
                        }
                    }
                }
            }
            // Runs lazily as an iterator. The cache is only built when the caller starts
            // enumerating, not when the method is called.
            LList<IBP> llip;
            if (_activeBreakpointsPerLine.TryGetValue(nPhysicalLine, out llip))
                foreach (var bp in llip)
                    yield return bp;
        }

        /// <summary>
        /// Determines whether this is a valid breakpoint line.
        /// </summary>
        /// <param name="nPhysicalLine">The physical line.</param>
        /// <returns>
        /// 	<c>true</c> if the specified physical line is a valid breakpoint line; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsValidBreakpointLine(int nPhysicalLine)
        {
            if (_validBreakpointLines == null)
            {
                _validBreakpointLines = new LHashSet<int>();
                long[] aBPIds;
                int[] anBPOffsets;
                // Unlike the active breakpoints, this is queried without checking for an online
                // application. A null id array just means there are no positions.
                APEnvironment.BPMgr.GetBreakpointPositions
                    (_textEditor.OnlineState.OnlineApplication, _textEditor.ProjectHandle, _textEditor.ObjectGuid, out aBPIds, out anBPOffsets);
                if (aBPIds != null)
                {
                    var textDocument = _textEditor.GetTextDocument(bToModify:false);
                    Debug.Assert(textDocument != null);
                    for (int i = 0; i < aBPIds.Length; i++)
                    {
                        long nBPId; short nOffset;
                        PositionHelper.SplitPosition(aBPIds[i], out nBPId, out nOffset);

                        var line = textDocument.FindLineById(nBPId);
                        if (line >= 0) _validBreakpointLines.Add(line);
                    }
                }
                long nPosition; int nLength;
                if (APEnvironment.BPMgr.GetImplicitReturnPosition
                    (_textEditor.ProjectHandle, _textEditor.ObjectGuid, out nPosition, out nLength) && !_textEditor.IsImplictReturnHiddden)
                {
                    // Special case: a breakpoint position exactly on the end of the ST text.
                    // In ST, this can only be an implicit return, which is always just after the end of the text.
                    // When we receive such a position, it actually refers to the end of the implicit return,
                    // which is also the end of the complete body, i.e. translate it into a breakpoint on the last line.
                    _validBreakpointLines.Add(_textEditor.SynEdControl.Buffer.LineCount - 1);
                }
            }
            // Breakpoint set, clear and change events only reset the active cache. The valid-line
            // cache is reset only through Invalidate with validBreakpoints true.
            return _validBreakpointLines.Contains(nPhysicalLine);
        }
        
        #region event handling
        /// <summary>
        /// Called when some BP is set.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PELTELOR.ElreVia.Breakpoints.BPEventArgs"/> instance containing the event data.</param>
        private void OnBreakpointSet(object sender, BPEventArgs e)
        {
            Invalidate(true, false);
        }

        /// <summary>
        /// Called when some breakpoint is cleared.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PELTELOR.ElreVia.Breakpoints.BPEventArgs"/> instance containing the event data.</param>
        private void OnBreakpointCleared(object sender, BPEventArgs e)
        {
            Invalidate(true, false);
        }

        /// <summary>
        /// Called when a breakpoint has changed somehow (e.g. enable-state).
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PELTELOR.ElreVia.Breakpoints.BPEventArgs"/> instance containing the event data.</param>
        private void OnBreakpointChanged(object sender, BPEventArgs e)
        {
            Invalidate(true, false);
        }
        #endregion
    }
}
