/*
 * Tracks error, fault and warning messages per project object so tree nodes can show indicators.
 * Message storage events add messages to per-object lists or strip them by category. Each such
 * change raises ObjectChanged for the object and for its ancestors in the project structure. An
 * object modification drops its compile-category messages without raising an event. Queries return
 * nothing while the precompile check option is off, and Dispose detaches the four handlers the
 * constructor attaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class  MessageIndicatorService : IDisposable
	{
		#region Constructor / destructor

		public MessageIndicatorService()
		{
			// Subscribing here means the service learns of messages only through these events, so
			// messages that existed before construction are never seen.
			APEnvironment.MessageStorage.MessageAdded += OnMessageAdded;
			APEnvironment.MessageStorage.MessagesCleared += OnMessagesCleared;
			APEnvironment.MessageStorage.MessagesRemoved += OnMessagesRemoved;

			APEnvironment.ObjectMgr.ObjectModified += OnObjectMgrObjectModified;
		}

		void OnObjectMgrObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			var objectId = new ObjectId(e.ProjectHandle, e.ObjectGuid);
			List<IAssociatedMessage> messages = null;
			if (_messages.TryGetValue(objectId, out messages) && (messages != null))
			{
				// Only compile-category messages are dropped; precompile ones stay. No
				// ObjectChanged is raised, so listeners are not told about this removal.
				messages.RemoveAll(p => (p.CategoryGuid == GUID_COMPILEMESSAGECATEGORY));
			}
		}

		public void Dispose()
		{
			APEnvironment.MessageStorage.MessageAdded -= OnMessageAdded;
			APEnvironment.MessageStorage.MessagesCleared -= OnMessagesCleared;
			APEnvironment.MessageStorage.MessagesRemoved -= OnMessagesRemoved;

			APEnvironment.ObjectMgr.ObjectModified -= OnObjectMgrObjectModified;
		}

		#endregion
		/// <summary>
		/// Compile category message categories
		/// </summary>
		/// <remarks>>Relates to <see cref="T:PELTELOR.ElreVia.DeviceObject.CompileMessageCategory"/>,
		/// However it cannot reference objects in DeviceObject.dll</remarks>
		private readonly  Guid  GUID_COMPILEMESSAGECATEGORY = new  Guid  ("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
		/// <summary>
		/// Together with the compile category, this decides which messages GetReferenceSubMessage
		/// reports and how errors are ranked.
		/// </summary>
		private readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
		/// <summary>
		/// Container for messages relating to objects.
		/// </summary>
		private Dictionary<ObjectId, List<IAssociatedMessage>> _messages = new Dictionary<ObjectId, List<IAssociatedMessage>>();
		private Dictionary<Guid, int> _parents = new Dictionary<Guid, int>();
		/// <summary>
		/// Declines all messages that are neither errors, faults nor warnings
		/// </summary>
		private readonly Predicate<IMessage> _declineMessagePredicate = 
			p => ((p.Severity != Severity.Error) && (p.Severity != Severity.Fault) && (p.Severity != Severity.Warning));

		/// <summary>
		/// Key for _messages. Value equality over handle and Guid lets a freshly built ObjectId
		/// find the entry stored earlier for the same object.
		/// </summary>
		private class ObjectId
		{
			/// <summary>
			/// Project handle.
			/// </summary>
			public Int32 ProjectHandle { get; private set; }
			/// <summary>
			/// Guid of the object.
			/// </summary>
		    public Guid ObjectGuid { get; private set; }
		    /// <summary>
		    /// Initializes a new instance of the <see cref="ObjectId"/> class.
		    /// </summary>
		    /// <param name="nProjectHandle">The handle.</param>
		    /// <param name="objectGuid">The object GUID.</param>
		    public ObjectId(Int32 nProjectHandle, Guid objectGuid)
		    {
		        ProjectHandle = nProjectHandle;
		        ObjectGuid = objectGuid;
		    }

			/// <summary>
			/// Objects are equal if the handle and Guid are identical
			/// </summary>
			/// <param name="obj"></param>
			/// <returns></returns>
			/// <seealso cref="GetHashCode"/>
			public override bool Equals(Object obj)
		    {

		        return (obj != null &&
		                (obj is ObjectId) && 
						((ObjectId)obj).ProjectHandle == ProjectHandle && 
						((ObjectId)obj).ObjectGuid == ObjectGuid);
		    }

			/// <summary>
			/// Returns HashCode for the ObjectId. The Hashcode is a XOR of the ProjectHandle and ObjectGuid hashcode
			/// </summary>
			/// <returns></returns>
			/// <seealso cref="Equals"/>
			public override Int32 GetHashCode()
			{
				// Equal ids always give equal hashes because both parts come from the fields
				// Equals compares. Collisions only cost extra Equals calls.
				return ObjectGuid.GetHashCode() ^ ProjectHandle.GetHashCode();
			}
		}

        /// <summary>
        /// Stores the category Guid once, when the message is added, so clearing and removal can
        /// match messages by Guid alone.
        /// </summary>
        private class AssociatedMessage: IAssociatedMessage
        {
            public Guid CategoryGuid { get; private set; }

            public IMessage Message { get; private set; }

            public AssociatedMessage(Guid categoryGuid, IMessage message)
            {
                CategoryGuid = categoryGuid;
                Message = message;
            }
        }

		private bool  Enabled
		{
			get
            {				
               // Read on every query, so toggling the option takes effect at once. Messages are
               // still collected while it is off.
               return SmartCodingOptionsHelper.EnablePreCompileCheck;
            }
		}

        /// <summary>
        /// Returns the value associated with the key.
        /// </summary>
        /// <param name="projectHandle">The handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        public IEnumerable<IAssociatedMessage> GetAssociatedMessages(Int32 projectHandle, Guid objectGuid)
        {
            if (!Enabled)
            {
                return new List<IAssociatedMessage>();
            }
            // When the service is enabled but no entry exists, TryGetValue leaves value null, so
            // callers get null rather than an empty list. On a hit, the stored list itself is
            // returned.
            List<IAssociatedMessage> value;
            _messages.TryGetValue(new ObjectId(projectHandle, objectGuid), out value);
            return (value);
        }

		public IAssociatedMessage GetReferenceSubMessage(Int32 projectHandle, Guid objectGuid)
		{
			if (!Enabled)
			{
				return null;
			}
			IProjectStructure projStruct = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
			var startNode = projStruct.FindNode(objectGuid, true);
			IAssociatedMessage outMessages = null;
			if (startNode != null)
			{
				// Nodes are checked in the order GetNodes yields them. Within a node, a precompile
				// error beats a compile error, and the first node holding either kind of error
				// ends the search.
				IEnumerable<IPSNode> nodes = startNode.GetNodes();
				foreach (var child in nodes)
				{
					List<IAssociatedMessage> value;
					if (_messages.TryGetValue(new ObjectId(projectHandle, child.ObjectGuid), out value) && (value != null))
					{
                        //precompile errors first
					    outMessages = value.FirstOrDefault(p => IsPrecompileError(p));
					    if (outMessages != null)
					    {
					        return outMessages;
					    }
                        outMessages = value.FirstOrDefault(p => IsCompileError(p));
					    if (outMessages != null)
					    {
					        return outMessages;
					    }
                        // A warning is kept rather than returned, so an error found in a later
                        // node still takes precedence.
                        outMessages = value.FirstOrDefault(p => IsCompileOrPrecompileWarning(p));
					}
				}
				return outMessages;
			}
			return outMessages;
		}

        /// <summary>
        /// Warnings from either category count together, while errors are split by category so
        /// precompile errors can be preferred.
        /// </summary>
        private bool IsCompileOrPrecompileWarning(IAssociatedMessage message)
        {
            return (message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY || message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY) && message.Message.Severity == Severity.Warning;
        }

	    private bool IsCompileError(IAssociatedMessage message)
	    {
	        return message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY && (message.Message.Severity == Severity.Fault || message.Message.Severity == Severity.Error);
	    }

        private bool IsPrecompileError(IAssociatedMessage message)
        {
            return message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY && (message.Message.Severity == Severity.Fault || message.Message.Severity == Severity.Error);
        }

		#region Event
		public event EventHandler<MessageIndicatorServiceObjectChangedEventArgs> ObjectChanged;

		protected virtual void OnObjectChanged(MessageIndicatorServiceObjectChangedEventArgs e)
		{
			if (ObjectChanged != null)
			{
				ObjectChanged(this, e);
			}
		}

		/// <summary>
		/// Returns the sequence of parent's object guids
		/// </summary>
		/// <param name="objectGuid"></param>
		/// <returns></returns>
		private IEnumerable<Guid> GetParentObjectGuids(Int32 projectHandle, Guid objectGuid)
		{
			// The body runs lazily, only when InvokeToParents enumerates it, so an
			// InvalidObjectGuidException from FindNode surfaces inside that loop and is caught
			// there. Guids are yielded nearest parent first, up to the root. Nothing is yielded if
			// the project or node is missing.
			if (APEnvironment.ObjectMgr.ExistsProject(projectHandle))
			{
				IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
				IPSNode objectNode = projectStructure.FindNode(objectGuid, true);
				while (objectNode != null && (objectNode.ParentNode != null))
				{
					yield return objectNode.ParentNode.ObjectGuid;
					objectNode = objectNode.ParentNode;
				}
			}
		}

		private void InvokeToParents(Int32 projectHandle, Guid objectGuid)
		{
			// Swallowing the exception lets OnMessageAdded still notify the object itself when the
			// object is unknown to the project structure.
			try
			{
				foreach (Guid guid in GetParentObjectGuids(projectHandle, objectGuid))
				{
					OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(projectHandle, guid));
				}
			}
			catch (InvalidObjectGuidException)
			{
			}
		}


		/// <summary>
		/// Occurs when a message is added. 
		/// </summary>
		/// <param name="category">Category the message belongs to</param>
		/// <param name="message">Message that is added</param>
		private void OnMessageAdded(IMessageCategory category, IMessage message)
		{
			// Example: a message with handle -1, while the primary project has handle 3, is stored
			// under (3, guid), the same key a message carrying 3 would use. A negative handle with
			// no primary project is kept as is.
			Int32 nProjectHandle = message.ProjectHandle;
			if (nProjectHandle < 0 && (APEnvironment.Engine.Projects.PrimaryProject != null))
				nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			// Only errors, faults and warnings are stored. Other severities are dropped here and
			// raise no event.
			if (this._declineMessagePredicate(message))
			{
				return;
			}


			ObjectId objectId = new ObjectId(nProjectHandle, message.ObjectGuid);
			List<IAssociatedMessage> value;
			_messages.TryGetValue(objectId, out value);
			// TryGetValue leaves value null on a miss, so the list is created and stored once per
			// object.
			if (value == null)
			{
				value = new List<IAssociatedMessage>();
				_messages[objectId] = value;
			}


			var categoryGuid =  TypeGuidAttribute.FromObject(category).Guid;
				// There is no duplicate check, so adding the same message twice stores it twice.
				value.Add(new AssociatedMessage(categoryGuid, message));




			//invoke up to ancestors
			InvokeToParents(nProjectHandle, message.ObjectGuid);
			// Ancestors are notified before the object itself; the clear and remove handlers use
			// the opposite order.
			OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(nProjectHandle, message.ObjectGuid));
		}

        private void OnMessagesCleared(IMessageCategory category)
		{
			Guid messageCategoryGuid = TypeGuidAttribute.FromObject(category).Guid;
			// Only the lists are changed while the dictionary is enumerated, which the enumeration
			// tolerates. Emptied lists stay in _messages.
			foreach (KeyValuePair < ObjectId, List<IAssociatedMessage> > messages in this._messages)
			{
				Boolean modified = false;
				// Walking backwards keeps the indexes of unvisited items valid after RemoveAt.
				// Example: with categories [A, B, A] and A cleared, index 2 and then index 0 are
				// removed, leaving [B].
				for (int i = messages.Value.Count - 1; i >= 0; i--)
				{
				    if (messages.Value[i].CategoryGuid == messageCategoryGuid)
					{
						modified = true;
						messages.Value.RemoveAt(i);
					}
				}
				if (modified)
				{
					OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(messages.Key.ProjectHandle, messages.Key.ObjectGuid));

					InvokeToParents(messages.Key.ProjectHandle, messages.Key.ObjectGuid);
				}
			}
		}

        private void OnMessagesRemoved(object owner, MessagesRemovedEventArgs args)
		{
			// Keying by ObjectId collapses several removed messages for one object into a single
			// update and a single set of events.
			Dictionary<ObjectId, Guid> guidsToUpdate = new Dictionary<ObjectId, Guid>();
			foreach (IMessage msg in args.Messages)
			{
				guidsToUpdate[new ObjectId(msg.ProjectHandle, msg.ObjectGuid)] = msg.ObjectGuid;
			}
			foreach (ObjectId key in guidsToUpdate.Keys.ToArray<ObjectId>())
			{
				Guid guid = key.ObjectGuid;
				// Removed messages are looked up under their own project handle; a negative handle
				// is resolved to the primary project as when the message was added.
				Int32 projectHandle = key.ProjectHandle;
				//for non-added messages, ProjectHandle is unknown. Set explicitly
				if (projectHandle < 0 && (APEnvironment.Engine.Projects.PrimaryProject != null))
					projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;


				ObjectId objectId = new ObjectId(projectHandle, guid);
				Guid messageCategoryGuid = TypeGuidAttribute.FromObject(args.Category).Guid;
				List<IAssociatedMessage> value = null;
				// Events are raised whenever an entry exists, even if it held no message of this
				// category.
				if (_messages.TryGetValue(objectId, out value))
				{
					if (value != null && value.Any())
					{
				        // Every message of the category is dropped for the object, not only those
				        // listed in args.Messages.
				        value.RemoveAll(p => p.CategoryGuid == messageCategoryGuid);
					}
					// An emptied list removes the key, so GetAssociatedMessages then returns null
					// for the object.
					if (value != null && !value.Any())
					{
						_messages.Remove(objectId);
					}
					OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(projectHandle, guid));
					InvokeToParents(projectHandle, guid);
				}
			}
		}

		#endregion
	}
}
