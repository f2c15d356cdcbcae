/*
 * Wraps a SynEdControl for editing module declaration text and keeps a declaration object in step
 * with every change. Reload supplies a callback that returns the object: read-only for false,
 * modifiable for true. Insert and remove events then replay each edit at the same offset into the
 * object's DeclText, and the modifying event cancels the edit when no modifiable object is
 * returned. Reload must run before the first edit, because the handlers call that callback
 * directly. The editor's appearance comes from the text editor options and is reapplied when they
 * change, while a TokenMarker drives syntax coloring, input assistance and help lookups.
 */
namespace PELTELOR.ElreVia.Composer
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Controls.Controls;

    #region MDeclEditorControl
    [AssociatedOnlineHelpTopicAttribute("ApplicationComposer.chm::/ac_module_declaration.htm")]
    [TypeGuid("{23EEFB1D-27EB-4AF1-A2FF-18CD89CB6E16}")]
    public class MDeclEditorControl : UserControl, IInputAssistantTarget3, IHasAssociatedOnlineHelpTopic
    {
        #region local data
        /// <summary>
        /// Callback set by Reload; false requests the object for reading and true requests it for
        /// modification.
        /// </summary>
        Fun1<bool, IModuleDeclObject> m_getObj;
        TokenMarker m_TokenMarker;
        /// <summary>
        /// Categories filled as a side effect of reading InputAssistantGuid and handed out by
        /// GetInputAssistantCategories.
        /// </summary>
        IInputAssistantCategory[] m_Cat;
        private System.ComponentModel.IContainer components;
        private SynEdControl m_syned;
        #endregion

        #region constructor
        public MDeclEditorControl()
        {
            m_getObj = null;
            InitializeComponent();

            // set textarea 
            UpdateProperties(m_syned);
            // The change handlers are attached here, before Reload has set m_getObj.
            RegisterChangeEvents();

            // This subscription is removed again in Dispose, so the option storage stops holding a
            // reference to the control.
            SystemInstances.OptionStorage.OptionChanged += OnOptionChanged;

            m_TokenMarker = new TokenMarker();
            // Reload later initializes this same TokenMarker instance, and the input assistant and
            // help members query it.
            m_syned.Buffer.TokenMarker = m_TokenMarker;
        }
        #endregion

        #region dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Option and change handlers are unhooked only on an explicit dispose.
                SystemInstances.OptionStorage.OptionChanged -= OnOptionChanged;
                UnregisterChangeEvents();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Externally visible features
        /// <summary>
        /// Always asks for the read copy; returns null before Reload.
        /// </summary>
        public IModuleDeclObject DeclObject
        {
            get
            {
                if (m_getObj != null)
                    return m_getObj(false);
                return null;
            }
        }

        public void Reload(Fun1<bool, IModuleDeclObject> getObj)
        {
            m_getObj = getObj;
            // The token marker receives the same callback, so coloring and input assistance read
            // the same object.
            m_TokenMarker.Initialize(getObj, m_syned);
            IModuleDeclObject ido = m_getObj(false);
            if (ido != null)
            {
                try
                {
                    // Change events are detached while loading, so putting the text in is neither
                    // replayed into the object nor cancelled as a read-only edit.
                    UnregisterChangeEvents();
                    // The text is replaced only when it differs, so an unchanged reload keeps the
                    // undo history; after a replacement the history is cleared, so undo cannot go
                    // back past the loaded text.
                    if (m_syned.Text != ido.DeclText.Text)
                    {
                        m_syned.Text = ido.DeclText.Text;
                        m_syned.Buffer.ClearUndoHistory();
                    }
                }
                finally
                {
                    // The handlers, including the context menu handler, are reattached even if
                    // loading throws.
                    RegisterChangeEvents();
                }
            }
        }

        public string GetText()
        {
            return m_syned.Text;
        }

        /// <summary>
        /// Turns line and column into a buffer offset, and a negative length selects backwards. For
        /// example, line start 20, column 3 and length -5 give nStart 23 and nEnd 18, so offsets 18
        /// to 23 are selected with the caret at 23. An invalid line or a negative column does
        /// nothing.
        /// </summary>
        public void Select(int iLine, short sCol, int nLength)
        {
            if ((sCol < 0) || (iLine < 0) || (iLine >= m_syned.Buffer.LineCount))
                return;

            int nStart = m_syned.Buffer.GetLineStartOffset(iLine) + sCol;
            int nEnd = nStart + nLength;
            // The range is clamped to the buffer, but the caret is placed at the unclamped start.
            int nRealStart = Math.Max(Math.Min(nStart, nEnd), 0);
            int nRealEnd = Math.Min(Math.Max(nStart, nEnd), m_syned.Buffer.Length);

            m_syned.SetCaretPosition(nStart, true);
            m_syned.SetSelection(new RangeSelection(nRealStart, nRealEnd));
        }

        /// <summary>
        /// Reports the caret end of the selection. When the caret is not at the selection start,
        /// the line becomes the end line, the offset moves to the end and the length is negated.
        /// For example, a selection from 10 to 15 with the caret at 15 returns the column of offset
        /// 15 and length -5, which Select turns back into the same selection. With no selection,
        /// the caret line and caret position are used with length 0.
        /// </summary>
        public void GetSelection(out int iLine, out short sCol, out int nLength)
        {
            Selection[] sels = m_syned.Selection;
            int iStart, iEnd;
            int iCaret;
            if (sels.Length == 0)
            {
                iStart = m_syned.CaretLine;
                iEnd = m_syned.CaretLine;
                iCaret = m_syned.CaretPosition;
                nLength = 0;
            }
            else
            {
                iStart = sels[0].StartLine;
                iEnd = sels[0].EndLine;
                iCaret = sels[0].Start;
                nLength = sels[0].End - sels[0].Start;
            }
            iLine = iStart;
            if (iCaret != m_syned.CaretPosition) // not anchor
            {
                iLine = iEnd;
                iCaret += nLength;
                nLength = -nLength;
            }

            // The column is the offset minus the start of the chosen line, narrowed to short.
            sCol = (short)(iCaret - m_syned.Buffer.GetLineStartOffset(iLine));
        }


        /// <summary>
        /// Undo and redo are refused while the buffer is inside a compound action.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return !m_syned.Buffer.InsideCompoundAction
                    && m_syned.CanUndo;
            }
        }

        public bool CanRedo
        {
            get
            {
                return !m_syned.Buffer.InsideCompoundAction
                    && m_syned.CanRedo;
            }
        }

        public void Undo()
        {
            m_syned.Undo();
        }
        public void Redo()
        {
            m_syned.Redo();
        }

        public void UndoableReplace(int iLine, short sCol, int nLength, string stReplacement)
        {
            int nStart = m_syned.Buffer.GetLineStartOffset(iLine) + sCol;
            // Setting the selected text goes through the editor, so the replacement fires the
            // change events and enters the undo history.
            m_syned.SetSelectedText(new RangeSelection(nStart, nStart + nLength), stReplacement);
        }

        public SynEdControl GetSynEdControl
        {
            get
            {
                return m_syned;
            }
        }

        #endregion

        #region change handling
        private void RegisterChangeEvents()
        {
            m_syned.ContentInserted += OnContentInserted;
            m_syned.ContentRemoved += OnContentRemoved;
            m_syned.ContentModifying += OnContentModifying;
            m_syned.TextAreaContextMenu += OnContextMenu;
        }

        private void UnregisterChangeEvents()
        {
            m_syned.ContentInserted -= OnContentInserted;
            m_syned.ContentRemoved -= OnContentRemoved;
            m_syned.ContentModifying -= OnContentModifying;
            m_syned.TextAreaContextMenu -= OnContextMenu;
        }

        private void OnContentInserted(object sender, ContentChangedEventArgs e)
        {
            // The inserted text is read back from the buffer at the event offset, so the insertion
            // has already happened when this runs. It is applied at the same offset in DeclText so
            // that both texts stay identical.
            IModuleDeclObject ido = m_getObj(true);
            SynEdControl syned = sender as SynEdControl;
            System.Diagnostics.Trace.Assert(syned != null && e != null);

            string stInserted = syned.Buffer.GetText(e.Offset, e.Length);
            if (ido != null)
                ido.DeclText.Insert(e.Offset, stInserted);
        }

        private void OnContentRemoved(object sender, ContentChangedEventArgs e)
        {
            // Removes the same span from DeclText; the offsets match only while the object's text
            // has mirrored every earlier change.
            IModuleDeclObject ido = m_getObj(true);
            if (ido != null)
                ido.DeclText.Remove(e.Offset, e.Length);
        }


        private void OnContentModifying(object sender, CancelEventArgs e)
        {
            // Cancels the edit when no modifiable object is returned, which makes the editor
            // read-only, for example in MDeclLibManView or when MDeclEditor.GetObjectToModify
            // yields null.
            IModuleDeclObject ido = m_getObj(true);
            if (ido == null)
                e.Cancel = true;
        }

        private void OnContextMenu(object sender, EventArgs e)
        {
            // A mouse invocation opens the menu at the pointer; a keyboard invocation centers it
            // in the text area.
            Point point = m_syned.TextArea.PointToClient(Control.MousePosition);
            if (e is ContextMenuEventArgs && ((ContextMenuEventArgs)e).InvokedByKeyboard)
            {
                point = new Point(m_syned.TextArea.Width / 2, m_syned.TextArea.Height / 2);
            }
            SystemInstances.Engine.Frame.DisplayContextMenu(Guid.Empty, null, ContextMenuCallback, m_syned.TextArea, point);
        }


        /// <summary>
        /// The context menu uses this callback, which returns true only for the go to definition
        /// command.
        /// </summary>
        private bool ContextMenuCallback(Guid commandGuid)
        {
            return commandGuid == CmdGotoDefinition.TheGuid();
        }
        #endregion

        #region Options
        void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Reacts only to changes under the text editor options key.
            if (e.OptionKey != null && e.OptionKey.Name == TextEditorOptions.SUB_KEY)
            {
                UpdateProperties(m_syned);
            }
        }

        static SyntaxStyle Cvt(Properties prp, SHStyle s)
        {
            return new SyntaxStyle(prp, s.Fore, s.Back, s.Style);
        }

        // also used by printer
        // copies the settings of the currently used color scheme into the properties
        public static Properties UpdateProperties(SynEdControl syned)
        {
            // Option values are written into the object returned by syned.Properties, and that
            // object is returned, which is how MDeclPrinter gets its print settings.
            Properties prp = syned.Properties;

            prp.UndoCount = TextEditorOptions.UndoCount;
            prp.Font = TextEditorOptions.Font;
            prp.FontSize = TextEditorOptions.FontSize;
            prp.LineHighlight = TextEditorOptions.LineHighlight;
            prp.LineHighlightColor = TextEditorOptions.LineHighlightColor;
            prp.BracketHighlight = TextEditorOptions.BracketHighlight;
            prp.BracketHighlightColor = TextEditorOptions.BracketHighlightColor;
            prp.CaretColor = TextEditorOptions.CaretColor;
            prp.SelectionColor = TextEditorOptions.SelectionColor;
            prp.MarginBackgroundColor = TextEditorOptions.MarginBackgroundColor;
            prp.MarginForegroundColor = TextEditorOptions.MarginForegroundColor;
            prp.MarginHighlightColor = TextEditorOptions.MarginHighlightColor;
            prp.MarginBracketHighlight = TextEditorOptions.MarginBracketHighlight;
            prp.MarginBracketHighlightColor = TextEditorOptions.MarginBracketHighlightColor;
            prp.MarginFocusBorderColor = TextEditorOptions.MarginFocusBorderColor;
            prp.MarginNoFocusBorderColor = TextEditorOptions.MarginNoFocusBorderColor;
            prp.MarginFont = TextEditorOptions.MarginFont;
            prp.MarginFontSize = TextEditorOptions.MarginFontSize;
            prp.MarginFontStyle = TextEditorOptions.MarginFontStyle;
            prp.MarginLineNumbers = TextEditorOptions.MarginLineNumbers;
            prp.MarginHighlightCurrentLine = TextEditorOptions.MarginHighlightCurrentLine;

            // The style array is cloned, the entries for the listed token types are replaced, and
            // the new array is assigned back; token types not listed keep their previous styles.
            SyntaxStyle[] syn = (SyntaxStyle[])prp.SyntaxStyles.Clone();
            syn[(int)Token.BOOL] = Cvt(prp, TextEditorOptions.BooleanStyle);
            syn[(int)Token.DATE] = Cvt(prp, TextEditorOptions.DateStyle);
            syn[(int)Token.DATEANDTIME] = Cvt(prp, TextEditorOptions.DateAndTimeStyle);
            syn[(int)Token.DURATION] = Cvt(prp, TextEditorOptions.DurationStyle);
            syn[(int)Token.TIMEOFDAY] = Cvt(prp, TextEditorOptions.TimeOfDayStyle);
            syn[(int)Token.WSTRING] = Cvt(prp, TextEditorOptions.DoubleByteStringStyle);
            syn[(int)Token.STRING] = Cvt(prp, TextEditorOptions.SingleByteStringStyle);
            syn[(int)Token.INT] = Cvt(prp, TextEditorOptions.IntegerStyle);
            syn[(int)Token.REAL] = Cvt(prp, TextEditorOptions.RealStyle);
            syn[(int)Token.COMMENT] = Cvt(prp, TextEditorOptions.CommentStyle);
            syn[(int)Token.IDENT] = Cvt(prp, TextEditorOptions.IdentifierStyle); //CommonIdentifier
            syn[(int)Token.OPERATOR] = Cvt(prp, TextEditorOptions.OperatorStyle);
            syn[(int)Token.KEYWORD] = Cvt(prp, TextEditorOptions.KeywordStyle); //CommonKeyword
            syn[(int)Token.ERROR] = Cvt(prp, TextEditorOptions.ErrorStyle);
            prp.SyntaxStyles = syn;

            return prp;
        }
        #endregion

        #region IInputAssistantTarget Members

        #region can be IInputAssistantTargetEx3.IsDeclarationEditor?
        public bool IsDeclarationEditor()
        {
            return false;
        }
        #endregion

        #region can be IInputAssistantTargetEx2.InputAssistantCompleted?

        public void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category)
        {
            // For variables categories every "AC." occurrence is stripped before insertion, so
            // "AC.Speed" inserts "Speed"; other items are inserted as chosen.
            if (category is IVariablesInputAssistantCategory)
            {
                InputAssistantCompleted(stItem.Replace("AC.", ""));
            }
            else
            {
                InputAssistantCompleted(stItem);
            }
        }
        #endregion

        #region commun (from target1 and 2)
        /// <summary>
        /// Reading this property looks up the token before the caret, asks DeclIntelliSense for
        /// matching items, stores their categories in m_Cat and returns the target guid. An empty
        /// token is used when no token precedes the caret, and Guid.Empty is returned before the
        /// token marker is initialized.
        /// </summary>
        public Guid InputAssistantGuid
        {
            get
            {
                if (m_TokenMarker.Initialized)
                {
                    int iStart;

                    Token tk = m_TokenMarker.FindPreCaretToken(m_syned, m_syned.CaretPosition, out iStart);
                    string stToken;
                    if ((tk != null) && (iStart != -1))
                    {
                        stToken = DeclIntelliSense.GetTokenText(m_syned, tk, iStart);
                    }
                    else
                    {
                        stToken = "";
                    }

                    Guid gdTarget;
                    m_TokenMarker.DeclIntelliSense.GetItemsForToken(
                        m_syned, stToken, false, out m_Cat, out gdTarget);
                    return gdTarget;
                }
                else
                    return Guid.Empty;
            }
        }


        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the categories from the last InputAssistantGuid read, or an empty array if none
        /// have been computed.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            if (m_Cat != null)
                return Fun.ToArr(Fun.Tuple(m_Cat));
            else
            {
                List<IInputAssistantCategory> l = new List<IInputAssistantCategory>();
                return l.ToArray();
            }
        }

        public void InputAssistantCompleted(string stText)
        {
            // Inserting into the buffer fires ContentInserted, so the text also reaches the
            // declaration object; nothing is inserted while the token marker is read-only or not
            // yet initialized.
            if (!m_TokenMarker.ReadOnly && m_TokenMarker.Initialized)
                m_syned.Buffer.Insert(m_syned.CaretPosition, stText);
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get
            {
                return null;
            }
        }

        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get
            {
                return null;
            }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get
            {
                return null;
            }
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get
            {
                return null;
            }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get
            {
                return null;
            }
        }
        #endregion

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// The help keyword and URL are both worked out by the token marker from the current editor
        /// state.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return m_TokenMarker.GetOnlineHelpKeyword(m_syned);
        }

        public string GetOnlineHelpUrl()
        {
            return m_TokenMarker.GetOnlineHelpUrl(m_syned);
        }

        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MDeclEditorControl));
            this.m_syned = new SynEdControl();
            this.SuspendLayout();
            // 
            // m_syned
            // 
            this.m_syned.AcceptsEnter = true;
            this.m_syned.AcceptsEscape = true;
            this.m_syned.AcceptsTab = true;
            this.m_syned.CaretPosition = 0;
            this.m_syned.ControlReturnForNewline = false;
            resources.ApplyResources(this.m_syned, "m_syned");
            this.m_syned.FirstLine = 0;
            this.m_syned.HorizontalOffset = 0;
            this.m_syned.MultiSelect = false;
            this.m_syned.Name = "m_syned";
            this.m_syned.Overwrite = false;
            this.m_syned.SelectedText = null;
            this.m_syned.Selection = new Selection[0];
            this.m_syned.SingleLine = false;
            // 
            // MDeclEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_syned);
            this.Name = "MDeclEditoControl";
            this.ResumeLayout(false);
        }
        #endregion
    }

    #endregion

}
