using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Tracks the statement at the current call-stack position and caches where it is, so painting
    /// never queries the breakpoint manager.
    /// </summary>
    abstract class CurrentStatementExtension : TextAreaExtension
    {
        /// <summary>
        /// The <see cref="IECTextEditor"/>.
        /// </summary>
        protected IECTextEditor _textEditor;

        /// <summary>
        /// Set to <c>true</c> when there is a current statement for this instance.
        /// </summary>
        protected bool _bHasCurrentStatement;

        /// <summary>
        /// Set to <c>true</c> when the current statement is on the top of the call stack.
        /// </summary>
        protected bool _bIsOnStackTop;

        /// <summary>
        /// Cached info about the current statement, so no data needs to be re-read when painting.
        /// </summary>
        protected int _nCurrentProjectHandle;
        protected Guid _currentObjectGuid;
        protected int _nCurrentLine;
        protected short _nCurrentOffset;
        protected int _nCurrentLength;
        protected string _stCurrentInstancePath;
        protected bool _bImplicitReturn;
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="textEditor">The text editor.</param>
        public virtual void Initialize(IECTextEditor textEditor)
        {
            if (textEditor == null)
                throw new ArgumentNullException("textEditor");
            _textEditor = textEditor;
            APEnvironment.BPMgr.CurrentStatementChanged += OnCurrentStatementChanged;
            // Reads the state right away, so a statement that is already current is shown without
            // waiting for the next change event.
            OnCurrentStatementChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        public virtual void Uninitialize()
        {
            APEnvironment.BPMgr.CurrentStatementChanged -= OnCurrentStatementChanged;
        }

        /// <summary>
        /// Invalidates this instance.
        /// </summary>
        public void Invalidate()
        {
            OnCurrentStatementChanged(this, EventArgs.Empty);
        }

        #region Event handling
        private void OnCurrentStatementChanged(object sender, System.EventArgs e)
        {
            string stTypeName = null;
            long nPosition = 0;
            int nRuntimeId = 0;
            // While offline, the flags are cleared without a repaint. Callers must repaint
            // themselves if the markers should disappear.
            if (_textEditor.OnlineState.OnlineApplication != Guid.Empty)
            {
                // unfortunately getting the statement can destroy the text position mapping,
                // so we can't check for _nCurrentProjectHandle == _textEditor.ProjectHandle etc. before calling it
                var bReadNewData = APEnvironment.BPMgr.GetStatementOnCallstack
                    (_textEditor.OnlineState.OnlineApplication,
                     out _nCurrentProjectHandle, out _currentObjectGuid, out nPosition, out _nCurrentLength, out _stCurrentInstancePath, out stTypeName, out nRuntimeId, out _bIsOnStackTop);
                if (bReadNewData)
                {
                    // Only the line id is looked up here. The offset is kept in a field for the
                    // text-area highlight.
                    long nBPId; PositionHelper.SplitPosition(nPosition, out nBPId, out _nCurrentOffset);
                    var textDocument = _textEditor.GetTextDocument(bToModify:false);
                    Debug.Assert(textDocument!=null);
                    _nCurrentLine = textDocument.FindLineById(nBPId);
                    // While the implicit return is hidden, _bImplicitReturn is not updated here
                    // and keeps its previous value.
                    if (!_textEditor.IsImplictReturnHiddden)
                    {
                        long nIRPos; int nIRLength;
                        _bImplicitReturn = APEnvironment.BPMgr.GetImplicitReturnPosition
                            (_nCurrentProjectHandle, _currentObjectGuid, out nIRPos, out nIRLength) && (nPosition == nIRPos);
                    }
                    // The statement is only shown when the project, object and instance path all
                    // match the ones this editor displays.
                    _bHasCurrentStatement = _nCurrentProjectHandle == _textEditor.ProjectHandle && _currentObjectGuid == _textEditor.ObjectGuid && _stCurrentInstancePath == _textEditor.OnlineState.InstancePath;
                }
                else
                {
                    _bHasCurrentStatement = false;
                    _bIsOnStackTop = false;
                }

                _textEditor.SynEdControl.MarginArea.Repaint();
                _textEditor.SynEdControl.TextArea.Invalidate();
            }
            else
            {
                _bHasCurrentStatement = false;
                _bIsOnStackTop = false;
            }
        }
        #endregion

        /// <summary>
        /// Applies the zoom factor to nValue.
        /// </summary>
        /// <param name="nValue">The value.</param>
        /// <returns>nValue with the zoom factor applied.</returns>
        protected int ApplyZoomFactor(int nValue)
        {
            // The cast truncates toward zero, so 4 at a zoom of 1.3 gives 5, and at 0.9 gives 3.
            return (int)(nValue * _textEditor.SynEdControl.ZoomFactor);
        }
    }
    
}
