/*
 * Hosts an embedded IEC text editor that shows and edits a structured text snippet for an input
 * action. The constructor creates an STSnippetEditor and a text editor and links them to each
 * other before InitializeComponent docks the editor's control. STContent reads and writes the ST
 * text document and sets a line offset that the position methods use to translate between control
 * lines and editor lines. Positions pack the line into the high 16 bits and the column into the
 * low 16 bits. STSnippetTextDocumentProvider resolves the text document from the action object
 * that the editor exposes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem
{
    public partial class STSnippetInputActionControl : UserControl, IInputActionControl, IInputActionControlHasVariableSize
    {
        // this attribute needs to be static, as new text editors are created for every form open...
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STSnippetTextDocumentProvider();

        public STSnippetInputActionControl()
        {
            // The text editor must exist before InitializeComponent, because the designer code
            // adds and docks _iecEd.Control.
            if (_iecEd == null)
            {
                _editor = new STSnippetEditor();
                IIECTextEditor iecTextEditor = APEnvironment.CreateIECTextEditor();
                Debug.Assert(iecTextEditor != null);
                // The newline setting is applied only when the editor implements IIECTextEditor4.
                if (iecTextEditor is IIECTextEditor4)
                    ((IIECTextEditor4)iecTextEditor).ControlReturnForNewline = true;
                iecTextEditor.Initialize(_editor, null, null, TEXT_DOCUMENT_PROVIDER, MonitoringMode.position, true);

                _editor.Initialize(iecTextEditor);
                _iecEd = iecTextEditor;

                _iecEd.Reload();
            }

            InitializeComponent();
            this.PerformLayout();
        }

        #region fields

        /// <summary>
        /// Number of editor lines that precede control line zero. It is set by the STContent setter
        /// and used by both position methods.
        /// </summary>
        private int _iIdOffset;

        #endregion

        #region variables
        private IIECTextEditor _iecEd = null;
        private STSnippetEditor _editor = null;
        #endregion

        #region IInputActionControl Members
        /// <summary>
        /// The control sits at (20,30) and leaves 40 pixels of width and 60 of height. The editor
        /// is inset by one pixel, so the gray background shows as a frame. For example, nodeBounds
        /// X 10 and Width 300 with view height 400 give a 270x340 control and a 268x338 editor.
        /// </summary>
        public void InitializeBounds(System.Drawing.Rectangle nodeBounds, System.Drawing.Rectangle viewBounds)
        {
            this.Location = new System.Drawing.Point(20, 30);
            this.Size = new System.Drawing.Size(nodeBounds.X + nodeBounds.Width - 40, viewBounds.Height - 60);
            this.BackColor = System.Drawing.Color.Gray;

            _iecEd.Control.Location = new System.Drawing.Point(1, 1);
            _iecEd.Control.Size = new System.Drawing.Size(nodeBounds.X + nodeBounds.Width - 40 - 2, viewBounds.Height - 60 - 2);
        }

        /// <summary>
        /// The IEcCode text object to show.
        /// </summary>
        /// <param name="iProjectHandle"></param>
        /// <param name="objectGuid">The GUID of the IEC Code text object</param>
        public void SetObject(int iProjectHandle, Guid objectGuid)
        {
            // The editor may replace the guid with its application's guid when that application
            // uses integrated visualization.
            _editor.SetObject(iProjectHandle, objectGuid);
        }

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int iPosition;
            int iLength;

            ControlPositionHelper.SplitPosition(lPositionOffset, out iPosition, out iLength);
            int iLine = (int)((iPosition & 0xFFFF0000) >> 16); // always count from zero from the control
            iLine += _iIdOffset;

            short iColumn = (short)(iPosition & 0xFFFF); // always count from zero from the control

            long lTexteditorStyleOffset = PositionHelper.CombinePosition(iLine, iColumn);
            _iecEd.Select(lTexteditorStyleOffset, iLength);
        }

        public long GetPositionOffset(Control control)
        {
            long lPosition;
            int iLength;
            _iecEd.GetSelection(out lPosition, out iLength);
            short iColumn;
            PositionHelper.SplitPosition(lPosition, out lPosition, out iColumn);
            int iPosition = iColumn; // always count from zero for the control
            int iLine = (int)((lPosition - _iIdOffset) & 0xFFFF) << 16;
            iPosition |= iLine;

            return ControlPositionHelper.CombinePosition(iPosition, iLength);
        }

        #endregion

        #region ST content

        public string STContent
        {
            get
            {
                return _editor.Implementation.TextDocument.Text;
            }
            set
            {
                _editor.Implementation.TextDocument.Text = value;
                // Multi-line text gets an offset of 2 and single-line text an offset of 1. Reload
                // then makes the editor show the new text.
                _iIdOffset = _editor.Implementation.TextDocument.LineCount > 1 ? 2 : 1;
                _iecEd.Reload();
            }
        }

        #endregion
    }

    /// <summary>
    /// Resolves the document only for an action object whose implementation is an ST implementation
    /// object; anything else throws ArgumentException.
    /// </summary>
    class STSnippetTextDocumentProvider : ITextDocumentProvider
    {
        #region ITextDocumentProvider Member

        public ITextDocument GetTextDocument(IObject obj)
        {
            IActionObject actionObject = obj as IActionObject;
            if (actionObject != null)
            {
                ISTImplementationObject stImpl = actionObject.Implementation as ISTImplementationObject;
                if (stImpl != null)
                {
                    return stImpl.TextDocument;
                }
            }
            throw new ArgumentException("Wrong type.");
        }

        #endregion
    }
}
