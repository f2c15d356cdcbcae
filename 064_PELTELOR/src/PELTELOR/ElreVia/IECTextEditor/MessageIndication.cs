/*
 * Shows compiler and pre-compiler messages on a text editor as located indications and keeps them
 * in step with edits. The controller first fills its list from the message storage. It then
 * follows the storage's add, remove and clear events, turning each message into a
 * MessageIndication through Create. Create drops messages for other objects, other categories or a
 * severity other than fatal error, error or warning. Text inserts and removals shift pre-compile
 * indications and discard compile ones. A one-second timer, shared by all controllers, repaints
 * the text area after list changes and saves the object's editors after edits; Initialize attaches
 * all of this and Uninitialize detaches it.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.TextDocument;

    public class MessageIndicationController
    {
        #region Members/Properties

        /// <summary>
        /// Set by the message handlers and cleared by the next timer tick, which then repaints the
        /// text area, so many arriving messages cause at most one repaint per tick.
        /// </summary>
        private bool _requiresInvalidation = false;
        /// <summary>
        /// Set by text edits and consumed by the timer tick, which then saves the editors of this
        /// object.
        /// </summary>
        private bool _requiresUpdateLanguageModel = false;
        /// <summary>
        /// Once a save on a tick exceeds _timeOut, this stays true and later ticks skip saving
        /// until ResetTimeout clears it.
        /// </summary>
        private bool _updateLanguageModelTakesTooLong = false;

        public IECTextEditor TextEditor { get; private set; }
        public List<MessageIndication> MessageIndications { get; private set; }

        #endregion /* Members/Properties */

        #region Constructor/Destructor

        /// <summary>
        /// The timer is static, so this one-second interval applies to every controller; each
        /// controller attaches its own Tick handler in Initialize.
        /// </summary>
        static MessageIndicationController()
        {
            s_timer.Interval = 1000;
        }

        public MessageIndicationController(IECTextEditor textEditor)
        {
            if (textEditor == null)
            {
                throw new ArgumentNullException("textEditor");
            }

            this.TextEditor = textEditor;
            this.MessageIndications = new List<MessageIndication>();

            if (this.TextEditor.ShowPrecompileErrors)
            {
                s_timer.Start();
            }
        }

        /// <summary>
        /// Does nothing unless the editor shows pre-compile errors, matching the guard in
        /// Uninitialize so handlers are attached and detached in pairs.
        /// </summary>
        public void Initialize()
        {
            if (TextEditor.ShowPrecompileErrors)
            {
                // The save budget is counted in DateTime ticks of 100 ns; objects whose type
                // provides a language model with dependencies get the longer budget, while an
                // empty guid or a failed lookup falls back to the short one.
                if (this.TextEditor.ObjectGuid == Guid.Empty)
                {
                    _timeOut = 500000L; // 50 milliseconds
                }
                else
                {
                    try
                    {
                        var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(this.TextEditor.ProjectHandle, this.TextEditor.ObjectGuid);
                        if (typeof(ILanguageModelProviderWithDependencies).IsAssignableFrom(stub.ObjectType))
                        {
                            _timeOut = 2000000L; // 200 milliseconds
                        }
                        else
                        {
                            _timeOut = 500000L; // 50 milliseconds
                        }
                    }
                    catch(Exception)
                    {
                        _timeOut = 500000L; // 50 milliseconds
                    }                    
                }

                // Existing messages are replayed through the same handler before subscribing, so
                // indications that were present before this editor opened are shown too.
                foreach (IMessageCategory category in APEnvironment.MessageStorage.Categories)
                {
                    foreach (IMessage message in APEnvironment.MessageStorage.GetMessages(category))
                    {
                        this.OnMessageAdded(category, message);
                    }
                }

                APEnvironment.MessageStorage.MessageAdded += this.OnMessageAdded;
                APEnvironment.MessageStorage.MessagesCleared += this.OnMessagesCleared;
                APEnvironment.MessageStorage.MessagesRemoved += this.OnMessagesRemoved;

                this.TextEditor.SynEdControl.ContentInserted += this.OnSynEdControlContentInserted;
                this.TextEditor.SynEdControl.ContentRemoved += this.OnSynEdControlContentRemoved;

                s_timer.Tick += this.OnTimerTick;
            }
        }

        /// <summary>
        /// Detaches only what Initialize attached under the same ShowPrecompileErrors condition.
        /// </summary>
        public void Uninitialize()
        {
            if (TextEditor.ShowPrecompileErrors)
            {
                APEnvironment.MessageStorage.MessageAdded -= this.OnMessageAdded;
                APEnvironment.MessageStorage.MessagesCleared -= this.OnMessagesCleared;
                APEnvironment.MessageStorage.MessagesRemoved -= this.OnMessagesRemoved;

                this.TextEditor.SynEdControl.ContentInserted -= this.OnSynEdControlContentInserted;
                this.TextEditor.SynEdControl.ContentRemoved -= this.OnSynEdControlContentRemoved;

                if (s_timer != null)
                {
                    s_timer.Tick -= this.OnTimerTick;
                }
            }
        }
        #endregion /* Constructor/Destructor */

        #region Methods

        public IEnumerable<MessageIndication> GetMessageIndications(int physicalLine, Predicate<MessageIndication> predicate)
        {
            if(this.TextEditor.InlineMonitoring != null || !Enabled) 
            {
                yield break;
            }
            var textDocument = this.TextEditor.GetTextDocument(false);
            if(textDocument == null)
            {
                yield break;
            }
            foreach(var mi in this.MessageIndications)
            {
                // ignore invalid and non-fitting messages
                if(mi.Length < 0 || !predicate(mi) || mi.Offset < 0 || mi.Offset >= textDocument.Length)
                {
                    continue;
                }

                // check if message is on the physical line
                var miStart = 0;
                var miEnd = 0;
                // Line lookup can throw for offsets that no longer fit the document; such
                // indications are skipped.
                try
                {
                    miStart = textDocument.FindLineByOffset(mi.Offset);
                    miEnd = textDocument.FindLineByOffset(mi.Offset + mi.Length);
                }
                catch
                {
                    // nothing to do here. This is by design.
                    continue;
                }
                if(miStart > physicalLine || physicalLine > miEnd)
                {
                    continue;
                }

                // physical line is inside of indication: yield!
                yield return mi;
            }
            yield break;
        }

        /// <summary>
        /// Read on every query, so switching the option off hides indications at once without
        /// clearing the list.
        /// </summary>
        private bool Enabled { get { return SmartCodingOptionsHelper.EnablePreCompileCheck; } }

        /// <summary>
        /// Returns the first indication covering offset after sorting by ascending Severity value,
        /// so where indications overlap the lowest Severity value wins. Both ends are inclusive, so
        /// offset 15 still hits an indication starting at 10 with length 5.
        /// </summary>
        public MessageIndication GetMessageIndication(int offset)
        {
            if(this.TextEditor.InlineMonitoring != null || !Enabled) 
            {
                return null;
            }
            foreach (MessageIndication mi in MessageIndications.OrderBy(p => p.Severity))
            {
                if (mi.Offset <= offset && offset <= mi.Offset + mi.Length)
                {
                    return mi;
                }
            }

            return null;
        }

        private void OnMessageAdded(IMessageCategory category, IMessage message)
        {
            // Create returns null for messages this editor does not show, so only accepted
            // messages set the repaint flag.
            var messageIndication = MessageIndication.Create(message, category, this.TextEditor);
            if (messageIndication != null)
            {
                this.MessageIndications.Add(messageIndication);
                _requiresInvalidation = true;
            }
        }

        /// <summary>
        /// Only the compile and pre-compile categories are handled; removal is limited to
        /// indications of the matching kind whose message the event arguments match, and other
        /// categories leave the list untouched.
        /// </summary>
        private void OnMessagesRemoved(object sender, MessagesRemovedEventArgs args)
        {
            Guid guid = TypeGuidAttribute.FromObject(args.Category).Guid;

            if (guid == MessageIndicationController.GUID_PRECOMPILEMESSAGECATEGORY)
            {
                this.MessageIndications.RemoveAll(mi => mi.Precompile && args.Match(mi.Message));
                _requiresInvalidation = true;
            }
            else if (guid == MessageIndicationController.GUID_COMPILEMESSAGECATEGORY)
            {
                this.MessageIndications.RemoveAll(mi => mi.Precompile == false && args.Match(mi.Message));
                _requiresInvalidation = true;
            }
        }

        /// <summary>
        /// Clears every indication of the kind matching the category and leaves the other kind in
        /// place.
        /// </summary>
        private void OnMessagesCleared(IMessageCategory category)
        {
            Guid guid = TypeGuidAttribute.FromObject(category).Guid;
            if(guid == MessageIndicationController.GUID_PRECOMPILEMESSAGECATEGORY)
            {
                this.MessageIndications.RemoveAll(mi => mi.Precompile);
                _requiresInvalidation = true;
            }
            else if (guid == MessageIndicationController.GUID_COMPILEMESSAGECATEGORY)
            {
                this.MessageIndications.RemoveAll(mi => !mi.Precompile);
                _requiresInvalidation = true;
            }
        }

        /// <summary>
        /// Compile indications are dropped on any edit; pre-compile ones are shifted by
        /// HandleTextInserted, and the next tick saves the editors.
        /// </summary>
        private void OnSynEdControlContentInserted(object sender, PELTELOR.ElreVia.Controls.Controls.ContentChangedEventArgs e)
        {
            this.MessageIndications.RemoveAll(p => p.Precompile == false);

            foreach (MessageIndication mi in this.MessageIndications)
            {
                mi.HandleTextInserted(e.Offset, e.Length, this.TextEditor);
            }
            
            this._requiresUpdateLanguageModel = true;
        }

        private void OnSynEdControlContentRemoved(object sender, PELTELOR.ElreVia.Controls.Controls.ContentChangedEventArgs e)
        {
            this.MessageIndications.RemoveAll(p => p.Precompile == false);

            foreach (MessageIndication mi in this.MessageIndications)
            {
                // Indications lying wholly inside the removed range are left unadjusted here.
                if (mi.Offset >= e.Offset && mi.Offset + mi.Length <= e.Offset + e.Length)
                {
                    continue;
                }
                mi.HandleTextRemoved(e.Offset, e.Length, this.TextEditor);
            }

            this._requiresUpdateLanguageModel = true;
        }

        /// <summary>
        /// Lets a caller turn the tick-driven saves back on after they were switched off for taking
        /// too long.
        /// </summary>
        internal void ResetTimeout()
        {
            this._updateLanguageModelTakesTooLong = false;
        }

        /// <summary>
        /// Raised by the Windows Forms timer on the UI thread, once per second for every controller
        /// whose handler is attached.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (_requiresInvalidation)
            {
                _requiresInvalidation = false;
                if (this.TextEditor.SynEdControl != null && this.TextEditor.SynEdControl.TextArea != null)
                {
                    this.TextEditor.SynEdControl.TextArea.Invalidate();
                }
            }

            if (_requiresUpdateLanguageModel)
            {
                _requiresUpdateLanguageModel = false;

                if (!_updateLanguageModelTakesTooLong)
                {
                    // For example, a save taking 80 ms measures 800000 ticks, which exceeds the 50
                    // ms budget of 500000 and stops saving on later ticks.
                    long startTicks = DateTime.Now.Ticks;

                    foreach (var editor in APEnvironment.Engine.EditorManager.GetEditors(TextEditor.ProjectHandle, TextEditor.ObjectGuid))
                    {
                        APEnvironment.Engine.EditorManager.SaveEditor(editor, true);
                    }
                                        
                    if (DateTime.Now.Ticks - startTicks > _timeOut)
                    {
                        _updateLanguageModelTakesTooLong = true;
                    }
                } 
            }
        }

        #endregion /* Methods */

        private static Timer s_timer = new Timer();
        /// <summary>
        /// Save budget in DateTime ticks, set by Initialize.
        /// </summary>
        private long _timeOut;

        /// <summary>
        /// Message categories are told apart by comparing their TypeGuidAttribute guid with these
        /// two values.
        /// </summary>
        public static readonly Guid GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
        public static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
    }

    /// <summary>
    /// Holds a message's character span in the editor document, a single-line text of at most 80
    /// characters plus a marker, its severity, and whether it came from the pre-compile category.
    /// </summary>
    public class MessageIndication
    {
        #region Static methods

        /// <summary>
        /// Returns null unless the message belongs to this editor's object and project (a project
        /// handle of -1 matches any project), comes from the compile or pre-compile category,
        /// passes the severity filter, and its line id is found in the document.
        /// </summary>
        public static MessageIndication Create(IMessage message, IMessageCategory category, IECTextEditor editor)
        {
            if (message.ProjectHandle != editor.ProjectHandle && message.ProjectHandle != -1)
            {
                return null;
            }

            if (message.ObjectGuid != editor.ObjectGuid)
            {
                return null;
            }

            bool precompile;
            Guid guid = TypeGuidAttribute.FromObject(category).Guid;
            if (guid == MessageIndicationController.GUID_COMPILEMESSAGECATEGORY)
            {
                precompile = false;
                if (_declineMessagePredicate(message))
                {
                    return null;
                }
            }
            else if (guid == MessageIndicationController.GUID_PRECOMPILEMESSAGECATEGORY)
            {
                precompile = true;
                if (_declineMessagePredicate(message))
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            ITextDocument textDocument = editor.GetTextDocument(false);
            if (textDocument == null)
            {
                return null;
            }

            int lineNo = textDocument.FindLineById(message.Position);
            if (lineNo < 0)
            {
                return null;
            }

            // Offset is the line start plus the message's column offset, clamped to the document
            // length, and a negative length becomes 0. Line breaks and tabs turn into spaces, then
            // each pair of spaces becomes one, so "a\r\nb" reads "a b".
            var indication = new MessageIndication
            {
                Offset = Math.Min(textDocument.GetLineStartOffset(lineNo) + message.PositionOffset, textDocument.Length),
                Length = Math.Max(message.Length, (short)0),
                Text = message.Text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("\t"," ").Replace("  ", " "),
                Severity = message.Severity,
                Precompile = precompile,
                ObjectGuid = message.ObjectGuid,
                Message = message
            };

            // A span running past the end is cut back: with document length 100, Offset 98 and
            // Length 5 becomes Length 2.
            if (indication.Offset + indication.Length > textDocument.Length)
            {
                indication.Length = textDocument.Length - indication.Offset;
            }

            // Longer texts keep their first 80 characters and get " [...]" appended.
            if (indication.Text.Length > 80)
            {
                indication.Text = indication.Text.Substring(0, 80) + " [...]";
            }

            return indication;
        }

        #endregion /* Static methods */

        /// <summary>
        /// Returns true, meaning the message is dropped, for any severity other than fatal error,
        /// error or warning.
        /// </summary>
        private static readonly Predicate<IMessage> _declineMessagePredicate = p => p.Severity != Severity.FatalError && p.Severity != Severity.Error && p.Severity != Severity.Warning;

        #region Properties

        public Int32 Offset { get; private set; }
        public Int32 Length { get; private set; }
        public String Text { get; private set; }
        public Severity Severity { get; private set; }
        public Boolean Precompile { get; private set; }
        public Guid ObjectGuid{ get; private set; }
        public IMessage Message { get; private set; }

        #endregion /* Properties */

        #region Constructor/Destructor.

        /// <summary>
        /// Private, so indications are only built through Create.
        /// </summary>
        private MessageIndication()
        {
        }

        #endregion /* Constructor/Destructor. */

        #region Methods

        /// <summary>
        /// With Offset 10 and Length 5, inserting 3 characters at 8 or at 10 moves Offset to 13.
        /// Inserting at 12 or at 15 grows Length to 8, and inserting at 20 changes nothing.
        /// </summary>
        public void HandleTextInserted(Int32 offset, Int32 length, IECTextEditor editor)
        {
            if (offset <= this.Offset)
            {
                this.Offset += length;
            }
            else if (offset <= this.Offset + this.Length)
            {
                this.Length += length;
            }

            this.Normalize(editor);
        }

        /// <summary>
        /// With Offset 10 and Length 5, removing 4 characters at 8 moves Offset to 6, removing 2 at
        /// 12 shrinks Length to 3, and removing at 20 changes nothing before Normalize clamps the
        /// span.
        /// </summary>
        public void HandleTextRemoved(Int32 offset, Int32 length, IECTextEditor editor)
        {
            if (offset <= this.Offset)
            {
                this.Offset -= length;
            }
            else if (offset <= this.Offset + this.Length)
            {
                this.Length -= length;
            }

            this.Normalize(editor);
        }

        /// <summary>
        /// Clamps Offset to the document length and cuts Length so the span ends by the document
        /// end. Length is forced non-negative both before and after the cut; for example, with
        /// length 50, Offset 60 becomes 50 and Length 0.
        /// </summary>
        private void Normalize(IECTextEditor editor)
        {
            ITextDocument textDocument = editor.GetTextDocument(false);
            this.Offset = Math.Min(this.Offset, textDocument.Length);
            this.Length = Math.Max(this.Length, 0);
            if (this.Offset + this.Length > textDocument.Length)
            {
                this.Length = textDocument.Length - this.Offset;
            }
            this.Length = Math.Max(this.Length, 0);
        }

        #endregion /* Methods */
    }
}
