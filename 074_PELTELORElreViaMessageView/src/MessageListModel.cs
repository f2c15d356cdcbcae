/*
 * Holds the rows of a message list for one selected message category and keeps them in step with
 * the global message storage. The constructor defines five columns and subscribes to storage,
 * object-rename and project-switch events. Messages added to the current category are only queued;
 * ProcessMessageQueue later turns them into rows and updates the error, warning and message
 * counters. A message for another, non-precompile category switches the model through
 * SelectCategory, which reloads all stored messages of that category. Removals and clears rebuild
 * rows and counters, and these bulk changes are bracketed by BeginLengthyOperation and
 * EndLengthyOperation events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.MessageView
{

	/// <summary>
	/// Rows are MessageItem root nodes under the sentinel. The visibility flags are checked only
	/// when a row is created, so changing them alters nothing until rows are added again.
	/// </summary>
	internal class MessageListModel : AbstractTreeTableModel
	{
        
        /// <summary>
        /// Columns in order: description with icon, details button, project, object and position,
        /// each bound to its renderer here.
        /// </summary>
        public MessageListModel()
        {
            // initialize message list model object
            this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Column_Description"), HorizontalAlignment.Left, MessageItemRendererWithIcon.Singleton, IconTextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, MessageItemDetailsRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Column_Project"), HorizontalAlignment.Left, MessageItemRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Column_Object"), HorizontalAlignment.Left, MessageItemRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Column_Position"), HorizontalAlignment.Left, MessageItemRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);

            // Each storage handler compares the event's category with the current one before
            // touching rows or counters.
            APEnvironment.MessageStorage.MessageAdded += OnMessageAdded;
            APEnvironment.MessageStorage.MessagesCleared += OnMessagesCleared;
            ((IMessageStorage2)APEnvironment.MessageStorage).MessagesRemoved += OnMessagesRemoved;
            // Renames and primary project switches only invalidate the static name caches.
            APEnvironment.ObjectMgr.ObjectRenamed += OnObjectRenamed;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        /// <summary>
        /// Keeps only the rows whose message does not match args, rebuilds the root list from them,
        /// recounts the surviving stored messages and re-queues the surviving queued ones.
        /// </summary>
        private void OnMessagesRemoved(object sender, MessagesRemovedEventArgs args)
        {
            if (AreMessageCategoriesEqual(args.Category, _category))
            {
                try
                {
                    // Need an empty queue, because an existing queue can contain messages that the outstanding attempt to remove would otherwise not be able to remove.
                    // We save the messages to copy them into here, after clearing the old queue.
                    IMessage[] queuedMessages = new IMessage[_messageQueue.Count];

                    OnBeginLengthyOperation(EventArgs.Empty);

                    if (_messageQueue.Count > 0)
                        _messageQueue.CopyTo(queuedMessages, 0);
                    _messageQueue.Clear();

                    // Survivors are collected before the roots are cleared, so the loop never
                    // reads children while the list is changing.
                    if (UnderlyingModel.Sentinel.HasChildren)
                    {
                        LList<MessageItem> itemList = new LList<MessageItem>();
                        for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; ++i)
                        {
                            ITreeTableNode item = UnderlyingModel.Sentinel.GetChild(i);
                            // args.Match decides removal, and a matching message is dropped from
                            // rows, counters and queue alike.
                            if (item is MessageItem messageItem && !args.Match(messageItem.Message))
                            {
                                itemList.Add(item as MessageItem);
                            }
                        }
                        UnderlyingModel.ClearRootNodes();
                        if (itemList.Any())
                        {
                            itemList.ForEach(p => UnderlyingModel.AddRootNode(p));
                        }
                    }

                    // Counters restart at zero; the remaining stored messages are recounted here,
                    // also those a severity filter hides, but not the queued ones.
                    _nErrorCount = 0;
                    _nWarningCount = 0;
                    _nMessageCount = 0;
                    // Queued messages are skipped here because ProcessMessageQueue counts them
                    // when it dequeues them. Example: storage holds 5, 2 match, and 1 of the other
                    // 3 is queued; the counters now total 2, and the queued one adds 1 later.
                    foreach (IMessage message in APEnvironment.MessageStorage.GetMessages(_category))
                    {
                        if (!args.Match(message) && !queuedMessages.Contains(message))
                            this.UpdateCounters(message);
                    }

                    // Restore the queued messages
                    foreach(var message in queuedMessages)
                    {
                        if (!args.Match(message))
                        {
                            _messageQueue.Enqueue(message);
                        }
                    }

                    // MessagesCleared is raised even though the surviving rows were re-added, so
                    // listeners get the same event as for a full clear.
                    OnMessagesCleared(EventArgs.Empty);

                    RemoveMarks(_category);
                }
                finally
                {
                    OnEndLengthyOperation(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Null until SelectCategory is called with a non-null category.
        /// </summary>
        public IMessageCategory Category => _category;

        public int ErrorCount => _nErrorCount;
        public int WarningCount => _nWarningCount;
        public int MessageCount => _nMessageCount;

        /// <summary>
        /// Read only by AddMessageItem, so existing rows stay as they are until they are
        /// re-created, for example by SelectCategory.
        /// </summary>
        public bool ErrorsVisible
		{
			get {return _bErrorsVisible;}
			set {_bErrorsVisible = value;}
		}

		public bool WarningsVisible
		{
			get {return _bWarningsVisible;}
			set {_bWarningsVisible = value;}
		}

		public bool MessagesVisible
		{
			get {return _bMessagesVisible;}
			set {_bMessagesVisible = value;}
		}

		/// <summary>
		/// Drains the queue filled by OnMessageAdded. With an empty queue it returns at once and
		/// raises no events.
		/// </summary>
		public void ProcessMessageQueue()
		{
			if (_messageQueue.Count > 0)
            {
                bool countableMessageHasBeenAdded = false;
                try
                {
                    OnBeginLengthyOperation(EventArgs.Empty);
                    while (_messageQueue.Count > 0)
                    {
                        var message = ((IMessage) _messageQueue.Dequeue());
                        AddMessageItem(message);
                        // Trace and other unlisted severities still get rows but return false, so
                        // on their own they leave the countable flag unset.
                        if (UpdateCounters(message))
                            countableMessageHasBeenAdded = true;
                    }
                }
                finally
                {
                    // Runs in finally, so MessagesAdded fires even if adding a row throws. The
                    // second flag is true whenever the current category is the precompile
                    // category, whatever was queued.
                    var guidOfMessageCategory = TypeGuidAttribute.FromObject(_category).Guid;
                    OnMessagesAdded(new MessagesAddedEventArgs(
                        countableMessageHasBeenAdded,
                        (guidOfMessageCategory == Common.GUID_PRECOMPILEMESSAGECATEGORY)
                    ));
                    OnEndLengthyOperation(EventArgs.Empty);
                }
			}
        }

		/// <summary>
		/// Reloads rows and counters from storage for the given category. RemoveMarks receives the
		/// old category, because _category is replaced only afterwards.
		/// </summary>
		public void SelectCategory(IMessageCategory category)
		{

			try
			{
				OnBeginLengthyOperation(EventArgs.Empty);
				// clear message queue, because messages in queue will belong to old category
				_messageQueue.Clear();

				UnderlyingModel.ClearRootNodes();

				_nErrorCount = 0;
				_nWarningCount = 0;
				_nMessageCount = 0;

				if (category != null)
				{
					// A null category or a null array leaves an empty list with all counters at
					// zero.
					IMessage[] messages = APEnvironment.MessageStorage.GetMessages(category);
					if (messages != null)
					{
						foreach (IMessage message in messages)
						{
							AddMessageItem(message);
							this.UpdateCounters(message);
						}
					}
				}

				RemoveMarks(_category);

				_category = category;

				// CategoryChanged is raised only after rows, counters and _category all reflect
				// the new category.
				OnCategoryChanged(EventArgs.Empty);
			}
			finally
			{
				OnEndLengthyOperation(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Severities outside the three filtered ones, such as Trace and Fatal, fall to the default
		/// case and are always shown.
		/// </summary>
		private void AddMessageItem(IMessage message)
		{
			Debug.Assert(message != null);
			bool bShow;
			switch(message.Severity)
			{
				case Severity.Error:
					bShow = _bErrorsVisible;
					break;

				case Severity.Warning:
					bShow = _bWarningsVisible;
					break;

				case Severity.Message:
					bShow = _bMessagesVisible;
					break;

				default:
					bShow = true;
					break;
			}
			if (bShow)
			{
				MessageItem item = new MessageItem(message);
				UnderlyingModel.AddRootNode(item);
            }
		}

        /// <summary>
        /// Updates the message counters.
        /// </summary>
        /// <returns>True if the message is countable; otherwise false.</returns>
        private bool UpdateCounters(IMessage message)
		{
			Debug.Assert(message != null);
			// Fatal counts as an error; Trace and any other severity leave every counter
			// unchanged.
			switch(message.Severity)
			{
                case Severity.Fatal:
                case Severity.Error:
					++_nErrorCount;
                    return true;

                case Severity.Warning:
					++_nWarningCount;
                    return true;

				case Severity.Message:
					++_nMessageCount;
                    return true;
			}
            return false;
		}

		/// <summary>
		/// Joins each row's text with no separator and casts each sentinel child to MessageItem.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < this.Sentinel.ChildCount; ++i)
			{
				MessageItem item = (MessageItem)this.Sentinel.GetChild(i);
				sb.Append(item.ToString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// A message for another category switches the whole model to that category, unless it
		/// belongs to the precompile category, in which case it is ignored. Messages for the
		/// current category wait in the queue for ProcessMessageQueue.
		/// </summary>
		private void OnMessageAdded(IMessageCategory category, IMessage message)
		{
			bool different = !AreMessageCategoriesEqual(_category, category);
			if (different)
			{
				bool isPrecompileCategory = Common.IsPrecompileMessageCategory(category);
				if (!isPrecompileCategory)
					SelectCategory(category);
			}
			else
				_messageQueue.Enqueue(message);
		}

		private static int GetSeverityLevel(MessageItem messageItem)
		{
			if( messageItem == null)
				return 0;

			return GetSeverityLevel(messageItem.Message);
		}
		
		/// <summary>
		/// Ranks severity from 0 (Trace, null or unknown) up to 4 (Fatal).
		/// </summary>
		private static int GetSeverityLevel(IMessage message)
		{
			if( message == null)
				return 0;

			switch( message.Severity)
			{
				case Severity.Trace:
					return 0;
				case Severity.Message:
					return 1;
				case Severity.Warning:
					return 2;
				case Severity.Error:
					return 3;
				case Severity.Fatal:
					return 4;
			}

			return 0;
		}

		/// <summary>
		/// Handler for the storage's MessagesCleared event; clears for other categories are
		/// ignored.
		/// </summary>
		private void OnMessagesCleared(IMessageCategory category)
		{
			if (AreMessageCategoriesEqual(category, _category))
			{
				try
				{
					OnBeginLengthyOperation(EventArgs.Empty);
					_messageQueue.Clear();
					UnderlyingModel.ClearRootNodes();
					OnMessagesCleared(EventArgs.Empty);
					RemoveMarks(_category);

					// The counters are reset after listeners are notified, so a MessagesCleared
					// handler that reads the counts still sees the old values.
					_nErrorCount = 0;
					_nWarningCount = 0;
					_nMessageCount = 0;
				}
				finally
				{
					OnEndLengthyOperation(EventArgs.Empty);
				}
			}
		}

        /// <summary>
        /// Drops only the renamed object's cached name; GetObjectName resolves it again on the next
        /// request.
        /// </summary>
        private static void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            s_objectNames.Remove(e.ObjectGuid);
        }

        /// <summary>
        /// Moves the PathChanged subscription from the old primary project to the new one and
        /// empties both caches, so every name is looked up again.
        /// </summary>
        private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            s_projectNames.Clear();
            s_objectNames.Clear();
            if (oldProject != null)
                oldProject.PathChanged -= new ProjectChangedEventHandler(OnPathChanged);
            if (newProject != null)
                newProject.PathChanged += new ProjectChangedEventHandler(OnPathChanged);
        }

        /// <summary>
        /// A project's display name can come from its path, so a path change removes that project's
        /// cached entry.
        /// </summary>
        private static void OnPathChanged(IProject project)
        {
            s_projectNames.Remove(project.Handle);
        }

        /// <summary>
        /// These raisers invoke their event only when a handler is attached.
        /// </summary>
        protected virtual void OnMessagesAdded(MessagesAddedEventArgs e)
        {
            if (MessagesAdded != null)
            {
                MessagesAdded(this, e);
            }
        }

		protected virtual void OnMessagesCleared(EventArgs e)
		{
			if (MessagesCleared != null)
			{
				MessagesCleared(this, e);
			}
		}

		protected virtual void OnBeginLengthyOperation(EventArgs e)
		{
			if (BeginLengthyOperation != null)
			{
				BeginLengthyOperation(this, e);
			}
		}

		protected virtual void OnEndLengthyOperation(EventArgs e)
		{
			if (EndLengthyOperation != null)
			{
				EndLengthyOperation(this, e);
			}
		}

		protected virtual void OnCategoryChanged(EventArgs e)
		{
			if (CategoryChanged != null)
			{
				CategoryChanged(this, e);
			}
		}

        public event EventHandler<MessagesAddedEventArgs> MessagesAdded;
        public event EventHandler MessagesCleared;
		public event EventHandler BeginLengthyOperation;
		public event EventHandler EndLengthyOperation;
		public event EventHandler CategoryChanged;

        #region IL source handling

        private static void AddMarks(IMessage message, IMessageCategory category)
        {
        }

        private static void RemoveMarks(IMessageCategory category)
        {
        }
        #endregion // IL source handling

        /// <summary>
        /// Both null, the same instance, or the same TypeGuidAttribute Guid count as equal; one
        /// null against one non-null is unequal.
        /// </summary>
        private static bool AreMessageCategoriesEqual(IMessageCategory category1, IMessageCategory category2)
        {
            if (category1 == null && category2 == null)
                return true;
            if (category1 == category2)
                return true;
            if (category1 == null || category2 == null)
                return false;
            return TypeGuidAttribute.FromObject(category1).Guid == TypeGuidAttribute.FromObject(category2).Guid;  
        }

        /// <summary>
        /// Library projects with a non-empty Id show that Id; other projects show their file name
        /// without extension, so a path ending in Demo.proj gives Demo. Unknown handles and
        /// failures yield an empty string.
        /// </summary>
        internal static string GetProjectName(int nProjectHandle)
        {
            string sProjectName;
            // A missing key leaves sProjectName null; a cached empty string is not null and is
            // returned without a new lookup.
            s_projectNames.TryGetValue(nProjectHandle, out sProjectName);
            if (sProjectName != null)
                return sProjectName;

            try
            {
                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
                if (project == null)
                    sProjectName = string.Empty;
                else if (project.HasAttribute(ProjectAttributes.Library) && !string.IsNullOrEmpty(project.Id))
                    sProjectName = project.Id;
                else
                    sProjectName = System.IO.Path.GetFileNameWithoutExtension(project.Path);
            }
            catch
            {
                sProjectName = string.Empty;
            }
            // Failures are cached too, so a handle that failed is not retried until a path change
            // or project switch clears its entry.
            s_projectNames[nProjectHandle] = sProjectName;
            return sProjectName;
        }
        /// <summary>
        /// Names are cached by object Guid alone, so the project handle is used only on the first
        /// lookup. A negative handle or a missing object gives an empty name, which is cached as
        /// well.
        /// </summary>
        internal static string GetObjectName(int nProjectHandle, Guid objectGuid)
        {
            string sObjectName;
            s_objectNames.TryGetValue(objectGuid, out sObjectName);
            if (sObjectName != null)
                return sObjectName;

            try
            {
                if (nProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                    sObjectName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);
                else
                    sObjectName = string.Empty;
            }
            catch
            {
                sObjectName = string.Empty;
            }
            s_objectNames[objectGuid] = sObjectName;

            return sObjectName;
        }

        /// <summary>
        /// Static caches shared by every model instance; rename, path-change and project-switch
        /// events invalidate them.
        /// </summary>
        private static Dictionary<int, string> s_projectNames = new Dictionary<int, string>();
        private static Dictionary<Guid, string> s_objectNames = new Dictionary<Guid, string>();

        private IMessageCategory _category;
        private int _nErrorCount;
        private int _nWarningCount;
        private int _nMessageCount;
        private bool _bErrorsVisible = true;
        private bool _bWarningsVisible = true;
        private bool _bMessagesVisible = true;
        /// <summary>
        /// Non-generic queue of IMessage, filled by OnMessageAdded, drained by ProcessMessageQueue,
        /// and emptied on category change or clear.
        /// </summary>
        private Queue _messageQueue = new Queue();

    }

    /// <summary>
    /// Carries the outcome of one ProcessMessageQueue pass to MessagesAdded listeners.
    /// </summary>
    internal class MessagesAddedEventArgs : EventArgs
    {
        internal bool CountableMessageHasBeenAdded { get; private set; }

        /// <summary>
        /// Set from whether the model's current category is the precompile category, not from the
        /// individual queued messages.
        /// </summary>
        internal bool OnlyPrecompileMessagesHasBeenAdded { get; private set; }

        internal MessagesAddedEventArgs(bool countableMessageHasBeenAdded, bool onlyPrecompileMessagesHasBeenAdded)
        {
            this.CountableMessageHasBeenAdded = countableMessageHasBeenAdded;
            this.OnlyPrecompileMessagesHasBeenAdded = onlyPrecompileMessagesHasBeenAdded;
        }
    }
}
