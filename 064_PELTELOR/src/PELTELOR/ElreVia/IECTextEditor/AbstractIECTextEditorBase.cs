using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Class providing basic implementations of IInputAssistantTarget3, IHasAssociatedOnlineHelpTopic.
    /// This class can be used as base class for derived classes that also need to have special implementations
    /// for these interfaces.
    /// </summary>
    public class AbstractIECTextEditorBase : UserControl, IInputAssistantTarget4, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Gets the inline monitoring.
        /// </summary>
        /// <value>The inline monitoring.</value>
        public virtual InlineMonitoring InlineMonitoring
        {
            get
            {
                // Returning null means this base has no inline monitoring; derived editors that
                // show live values must override this.
                return null;
            }
        }

        #region IInputAssistantTarget3 Members

        /// <summary>
        /// Returns the text document for this text editor.
        /// </summary>
        /// <param name="bToModify">True if <see cref="ITextDocument"/> will be used for changing text.</param>
        /// <returns>Text document</returns>
        public virtual ITextDocument GetTextDocument(bool bToModify)
        {
            // With a null document the base produces no help keyword, because GetOnlineHelpKeyword
            // stops on null, so a derived editor has to override this for help lookup to work.
            return null;
        }

        /// <summary>
        /// Gets the current selection in the text document.
        /// </summary>
        /// <param name="nOffset">The insertion position or the start of the selection.</param>
        /// <param name="nLength">The length of the selection (possibly 0).</param>
        public virtual void GetSelection(out int nOffset, out int nLength)
        {
            // A zero offset and zero length form an empty caret at the start, which
            // GetOnlineHelpKeyword treats as "find the word under the caret".
            nOffset = 0;
            nLength = 0;
        }

        /// <summary>
        /// Not supported by default! Implement this method in a derived class.
        /// </summary>
        /// <param name="stAccessPath">Not supported</param>
        /// <param name="bParameter">Not supported</param>
        /// <param name="bIncludeKeywordsIfAppropriate">Not supported</param>
        /// <returns></returns>
        public virtual IntelliSenseItem[] GetIntelliSenseItems(string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate)
        {
            bIncludeKeywordsIfAppropriate = false;
            // A null result with the out flag false means this editor offers no IntelliSense items
            // and asks for no keywords to be added.
            return null;
        }

        /// <summary>
        /// <b>Default: AutoIndent.None</b>
        /// </summary>
        public virtual AutoIndent AutoIndent
        {
            get
            {
                return PELTELOR.ElreVia.IECTextEditor.AutoIndent.None;
            }
        }

        /// <summary>
        /// <b>Default: 0</b>
        /// </summary>
        public virtual int IndentSize
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// <b>Default: True</b>
        /// </summary>
        public virtual bool EnableIntelliSense
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Defaults to true like EnableIntelliSense; override it to turn the feature off for one
        /// editor.
        /// </summary>
        public virtual bool EnableCoolIntelliSense
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// <b>Default: False</b>
        /// </summary>
        public virtual bool EnableAutoTransformDeclLine
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region IInputAssistantTarget2 Members

        /// <summary>
        /// Returns an empty array. Override this method if you want to implement additional categories
        /// to support the input assistant.
        /// </summary>
        /// <returns>An (empty) array of categories.</returns>
        public virtual IInputAssistantCategory[] GetInputAssistantCategories()
        {
            // An empty array rather than null, so callers can enumerate the categories without a
            // null check.
            return new IInputAssistantCategory[0];
        }

        /// <summary>
        /// Returns the <see cref="STActionArgumentsFormatter"/>. Override this getter to return
        /// a different formatter.
        /// </summary>
        public virtual IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get { return APEnvironment.CreateSTActionArgumentsFormatter(); }
        }

        /// <summary>
        /// Returns the <see cref="STFunctionArgumentsFormatter"/> with default settings.
        /// Override this getter to return a different formatter.
        /// </summary>
        public virtual IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get { return APEnvironment.CreateSTFunctionArgumentsFormatter(); }
        }

        /// <summary>
        /// Returns the <see cref="STFunctionBlockArgumentsFormatter"/> with default settings.
        /// Override this getter to return a different formatter.
        /// </summary>
        public virtual IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get { return APEnvironment.CreateSTFunctionBlockArgumentsFormatter(); }
        }

        /// <summary>
        /// Returns the <see cref="STMethodArgumentsFormatter"/>. Override this getter to return
        /// a different formatter.
        /// </summary>
        public virtual IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get { return APEnvironment.CreateSTMethodArgumentsFormatter(); }
        }

        /// <summary>
        /// Returns the <see cref="STProgramArgumentsFormatter"/>. Override this getter to return
        /// a different formatter.
        /// </summary>
        public virtual IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get { return APEnvironment.CreateSTProgramArgumentsFormatter(); }
        }

        /// <summary>
        /// This method will perform nothing but needs to be implemented!
        /// </summary>
        /// <param name="stText"></param>
        public virtual void InputAssistantCompleted(string stText)
        {
        }

        #endregion

        #region IInputAssistantTarget Members

        /// <summary>
        /// This method will perform nothing but needs to be implemented!
        /// </summary>
        /// <param name="stItem"></param>
        /// <param name="stArguments"></param>
        /// <param name="category"></param>
        public virtual void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category)
        {
        }

        /// <summary>
        /// This method will perform nothing but needs to be implemented!
        /// </summary>
        /// <param name="stItem"></param>
        /// <param name="stArguments"></param>
        /// <param name="category"></param>
        /// <param name="item"></param>
        public virtual void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item)
        {
        }


        /// <summary>
        /// This needs to be true.
        /// </summary>
        public virtual bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Returns an empty GUID; setting the value has no effect.
        /// </summary>
        public virtual Guid InputAssistantGuid
        {
            get { return Guid.Empty; }
            // The setter ignores the value on purpose, so the getter always returns Guid.Empty
            // however often it is assigned.
            set { }
        }

        #endregion

        /// <summary>
        /// Check if this is a declaration editor
        /// </summary>
        /// <returns>True if this editor is a declaration editor. False otherwise.</returns>
        public virtual bool IsDeclarationEditor()
        {
            return false;
        }

        #region IHasAssociatedOnlineHelpTopic Members
        /// <summary>
        /// Returns the "keyword" for this text editor. Online help uses this keyword to look up help topics in the online help.
        /// </summary>
        /// <returns>The keyword or null.</returns>
        public virtual string GetOnlineHelpKeyword()
        {
            // Read-only access, since finding the keyword only reads text.
            ITextDocument document = GetTextDocument(false);
            if (document == null)
                return null;

            int nOffset, nLength;
            GetSelection(out nOffset, out nLength);

            // A negative offset counts as no valid caret position, so no keyword is returned.
            if (nOffset < 0)
                return null;

            try
            {
                // With no selection the word around the caret becomes the keyword; with a
                // selection the selected text is used as it is.
                if (nLength == 0)
                {
                    // find the word
                    int nLine = document.FindLineByOffset(nOffset);
                    // Guards against an offset past the end of the document, where the line lookup
                    // returns an index outside the line range.
                    if (nLine < 0 || nLine >= document.LineCount)
                        return null;

                    string stText = document.GetLineText(nLine);

                    int nLineOffset = document.GetLineStartOffset(nLine);

                    // Word bounds are measured inside the line text, so the caret offset is made
                    // relative to the line start first; for example an offset of 105 on a line
                    // starting at 100 gives column 5.
                    int nStart = TextUtilities.FindWordStart(stText, nOffset - nLineOffset, string.Empty);
                    int nEnd = TextUtilities.FindWordEnd(stText, nOffset - nLineOffset, string.Empty);

                    // The relative word start is added back to the line start to get a document
                    // offset; the length is end minus start and is 0 when the caret is not on a
                    // word.
                    return document.GetText(nLineOffset + nStart, nEnd - nStart);
                }
                else
                {
                    return document.GetText(nOffset, nLength);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the url for the online help. This url will be used insted of the keyword.
        /// </summary>
        /// <returns>The Url or null.</returns>
        public string GetOnlineHelpUrl()
        {
            return null;
        }
        #endregion

        /// <summary>
        /// This method returns the data for a quicktip window at the current document position.
        /// Implement this method in a derived class to return quicktip data.
        /// </summary>
        /// <param name="accessPath">
        /// The access path to return the quicktip data from.
        /// </param>
        /// <returns>
        /// Quicktip data.
        /// </returns>
        public virtual QuickTipData GetQuickTipData(string accessPath)
        {
            return null;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AbstractIECTextEditorBase
            // 
            this.Name = "AbstractIECTextEditorBase";
            this.ResumeLayout(false);

        }
    }
}
