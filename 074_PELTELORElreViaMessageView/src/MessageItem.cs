using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System;
namespace PELTELOR.ElreVia.MessageView
{
	using System.Diagnostics;
    using System.Resources;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Views;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.LibManEditor;
    using PELTELOR.ElreVia.LibManObject;

	/// <summary>
	/// Implements a TreeTableNode for a message.
	/// </summary>
	internal class MessageItem : ITreeTableNode
	{
		#region Fields and Constants

        /// <summary>
        /// Never null; the constructor rejects a null message.
        /// </summary>
        IMessage _message;
        
		// cached stuff
		// string conversion of position
		string _stPosition;
		// end cached stuff

		// column constants

		// index of the column with messages
		public const int COLUMNINDEX_DESCRIPTION = 0;
		// index of the column with message details
		public const int COLUMNINDEX_DETAILS = 1;
		// index of the column with the project name
		public const int COLUMNINDEX_PROJECT = 2;
		// index of the column with the name of the object
		public const int COLUMNINDEX_OBJECT = 3;
		// index of the column with the position within the object
		public const int COLUMNINDEX_POSITION = 4;

        static readonly System.Drawing.Image IMAGE_FATALERROR;
        static readonly System.Drawing.Image IMAGE_ERROR;
        static readonly System.Drawing.Image IMAGE_WARNING;
        static readonly System.Drawing.Image IMAGE_INFO;
        static readonly System.Drawing.Image IMAGE_EMPTY;
		#endregion
		#region Constructor
        /// <summary>
        /// Icons are loaded once for all items, and the top-left pixel colour of each becomes
        /// transparent.
        /// </summary>
        static MessageItem()
        {
            IMAGE_FATALERROR = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "PELTELOR.ElreVia.MessageView.Resources.FatalError.bmp");
            IMAGE_ERROR = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "PELTELOR.ElreVia.MessageView.Resources.Error.bmp");
            IMAGE_WARNING = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "PELTELOR.ElreVia.MessageView.Resources.Warning.bmp");
            IMAGE_INFO = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "PELTELOR.ElreVia.MessageView.Resources.Info.bmp");
            IMAGE_EMPTY = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MessageItem), "PELTELOR.ElreVia.MessageView.Resources.Empty.bmp");
                
            ((Bitmap)IMAGE_FATALERROR).MakeTransparent(((Bitmap)IMAGE_FATALERROR).GetPixel(0,0));
            ((Bitmap)IMAGE_ERROR).MakeTransparent(((Bitmap)IMAGE_ERROR).GetPixel(0, 0));
            ((Bitmap)IMAGE_WARNING).MakeTransparent(((Bitmap)IMAGE_WARNING).GetPixel(0, 0));
            ((Bitmap)IMAGE_INFO).MakeTransparent(((Bitmap)IMAGE_INFO).GetPixel(0, 0));
            ((Bitmap)IMAGE_EMPTY).MakeTransparent(((Bitmap)IMAGE_EMPTY).GetPixel(0, 0));
        }

		/// <summary>
		/// Creates a node based on a message.
		/// </summary>
		/// <param name="message">the message on which to base the node</param>
		public MessageItem(IMessage message)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}
			_message = message; 
		}
		#endregion


		#region Public Properties
		/// <summary>
		/// For comparision for other items.
		/// </summary>
		public IMessage Message
		{
			get { return _message; }
		}

		#endregion


		#region MessageItem Members

		/// <summary>
		/// Search for a library which contains the specified project.
		/// Search will be terminated if one object is found (using the first).
		/// </summary>
		/// <param name="nProjectHandle">The handle of the searched object's owner project</param>
		/// <param name="guidLibMan">the library management object to search in</param>
		/// <param name="proj">The project, which contains opend library</param>
		/// <param name="bRecursiv">search recursiv</param>
		/// <returns>True if gobject found in library</returns>
		bool ContainsLibrary(int nProjectHandle, Guid guidLibMan, IProject proj, bool bRecursiv)
		{
			// Returns true at the first library whose relative file path equals the project path;
			// comparison is exact string equality.
			IMetaObject lm  =  APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLibMan);
			if (lm != null)
			{
                ILibManObject libMan = lm.Object as ILibManObject;
                if (libMan != null)
				{
                    foreach (ILibManItem lib in libMan.GetAllLibraries(bRecursiv))
					{
                        if (lib.FileReference != null && lib.FileReference.RelativePath == proj.Path)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

        /// <summary>
        /// Returns the guid of the librarymanagement object of the given application object
        /// </summary>
        /// <param name="nProjectHandle">The handle of the searched object's owner project</param>
        /// <param name="guidApp">application object</param>
        /// <returns>guid of the librarymanagement object of the given application object</returns>
        Guid GetApplicationLibMan(int nProjectHandle, Guid guidApp)
        {
            // Empty when the application is missing, so callers skip the application step.
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidApp))
            {
                return Guid.Empty;
            }

            // Only direct sub-objects are scanned; the first library management child wins.
            Guid[] guids = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApp).SubObjectGuids;
            
            foreach (Guid guid in guids)
            {
                IMetaObjectStub sub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(ILibManObject).IsAssignableFrom(sub.ObjectType))
                {
                    return guid;
                }
            }
            return Guid.Empty;
        }


        /// <summary>
        /// Returns the guid of the application pool library management object of the given project.
        /// </summary>
        /// <param name="nProjectHandle">The handle of the searched object's owner project</param>
        /// <returns>guid of the application pool library management object</returns>
        Guid GetPoolLibMan(int nProjectHandle)
        {
            foreach (Guid subGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);
                // Top-level library management objects have no parent; the first one found is used
                // as the pool.
                if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType) && stub.ParentObjectGuid == Guid.Empty)
                {
                    return subGuid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the guids of the project library management objects of the given project.
        /// </summary>
        /// <param name="nProjectHandle">The handle of the searched object's owner project</param>
        /// <returns>guids of the library management object</returns>
        Guid[] GetProjectLibMans(int nProjectHandle)
        {
            List<Guid> result = new List<Guid>();

            foreach (Guid subGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);
                // Uses the same filter as GetPoolLibMan, so the pool object is included here too.
                if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType) && stub.ParentObjectGuid == Guid.Empty)
                {
                    result.Add(subGuid);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Finds the library in which the project is included.
        /// </summary>
        /// <param name="proj">the project</param>
        /// <param name="bRecursiv">search recursive</param>
        /// <returns>the found library, or Guid.Emtpy otherwise</returns>
        Guid FindLibMan(IProject proj, bool bRecursiv)
        {
            // Every lookup searches the primary project, not the message's own project.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidActApp = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            
            // Search order: active application's manager, pool manager, then every top-level
            // manager; the first hit wins.
            Guid guidAppMgr = GetApplicationLibMan(projectHandle, guidActApp);
			if (guidAppMgr != Guid.Empty)
			{
				if (ContainsLibrary(projectHandle, guidAppMgr, proj, bRecursiv))
                {
                    return guidAppMgr;
                }
			}
			
            Guid guidPoolMgr = GetPoolLibMan(projectHandle);
			if (guidPoolMgr != Guid.Empty)
			{
                if (ContainsLibrary(projectHandle, guidPoolMgr, proj, bRecursiv))
                {
                    return guidPoolMgr;
                }
			}
			
            foreach (Guid guidMgr in GetProjectLibMans(projectHandle))
            {
                if (ContainsLibrary(projectHandle, guidMgr, proj, bRecursiv))
                {
                    return guidMgr;
                }
            }
			return Guid.Empty;
		}

		/// <summary>
		/// Go to the source position of the message.
		/// </summary>
		public void GotoSourcePosition()
		{
			// Every failure is swallowed, so a bad message only leaves the editor unopened.
			try
			{
                // determine the type of the editor as the object might not be open
                int nProjectHandle = GetEffectiveProjectHandle();
                // Uses the effective handle, so messages without a project resolve in the primary
                // project.
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, _message.ObjectGuid);
                Debug.Assert(metaStub != null);

                Type objType = metaStub.ObjectType;
                Type[] embeddedTypes = metaStub.EmbeddedObjectTypes;
                Guid guidEditorFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objType, embeddedTypes);
                IEditorView editor = APEnvironment.Engine.Frame.OpenEditorView(metaStub, guidEditorFactory, null);
                if (editor != null)
                {
                    // Position and offset are combined into one value before selecting Length
                    // characters.
                    long oStart = PositionHelper.CombinePosition(_message.Position, _message.PositionOffset);
                    editor.Select(oStart, (int)_message.Length);
                }
                else
                {
                    // object seems to be in used library
                    // try to open the library instead of the object
                    IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(_message.ProjectHandle);
                    // A null editor with a compiled library project means the object lives in a
                    // referenced library.
                    if (proj != null && proj.HasAttribute(ProjectAttributes.CompiledLibrary))
                    {
                        int primaryHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                        Guid guidLibMan = Guid.Empty;

                        // first step: search in primaryproject
                        if (APEnvironment.ObjectMgr.ExistsObject(primaryHandle, _message.ObjectGuid))
                        {
                            // The non-recursive search runs only when the object also exists in
                            // the primary project.
                            guidLibMan = FindLibMan(proj, false);
                        }

                        // second step: search in subchildrens
                        if (guidLibMan == Guid.Empty)
                        {
                            // If that finds nothing, nested libraries are searched too.
                            guidLibMan = FindLibMan(proj, true);
                        }

                        // So when library found
                        if (guidLibMan != Guid.Empty)
                        {
                            IMetaObjectStub stubLibMan = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryHandle, guidLibMan);
                            if (stubLibMan != null)
                            {
                                ILibManEditor2 libEditor = APEnvironment.Engine.Frame.OpenEditorView(stubLibMan, Guid.Empty, null) as ILibManEditor2;
                                if (libEditor != null)
                                {
                                    libEditor.SelectObject(_message.ProjectHandle, _message.ObjectGuid);
                                }
                            }
                        }
                    }
                }
            }
			catch {}
		}

		/// <summary>
		/// this method returns that command GoToSourcePosition should be available
		/// for context menu
		/// </summary>
		/// <returns>true if position available</returns>
		public bool CanGotoSourcePosition()
		{
            // Objectless messages have an empty object name, which disables going to source.
            return ((string)GetValue(COLUMNINDEX_OBJECT)) != string.Empty;
		}

		public override string ToString()
		{
			string severityString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), _message.Severity.ToString());
			string projectName = (string)GetValue(COLUMNINDEX_PROJECT);
			string objectName = (string)GetValue(COLUMNINDEX_OBJECT);
			string position = (string)GetValue(COLUMNINDEX_POSITION);
			string description = (string)((IconLabelTreeTableViewCellData)GetValue(COLUMNINDEX_DESCRIPTION)).Label;

            string result = string.Empty;

			if (severityString == null)
			{
				severityString = string.Empty;
			}

			// Pads the severity to 16 characters with at least one space; "Error" (5) gets 11
			// spaces.
			result += string.Format("{0}{1}", severityString, new string(' ', (int)Math.Max(1, 16 - severityString.Length)));
			
            // Empty project, object and position parts are omitted, leaving e.g. "Proj: Obj(12):
            // text".
            if (projectName.Length > 0)
            {
                result += string.Format("{0}: ", projectName);
            }

			if (objectName.Length > 0)
            {
				if (position.Length > 0)
                {
                    result += string.Format("{0}({1}): ", objectName, position);
                }
                else
				{
                    result += string.Format("{0}: ", objectName);
                }
            }
            result += description;

            result += Environment.NewLine;
			return result; 

		}
		#endregion


        private int GetEffectiveProjectHandle()
        {
            // A negative handle means no project; with an object guid, the primary project is
            // assumed.
            if (_message.ProjectHandle >= 0)
            {
                return _message.ProjectHandle;
            }
            else if (this._message.ObjectGuid != Guid.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                return -1;
            }
        }

        private IMetaObject GetMetaObject()
        {
            int nProjectHandle = GetEffectiveProjectHandle();
            // Returns null unless the handle, guid and object all exist, so position lookup can
            // fail cleanly.
            if (nProjectHandle >= 0 && this._message.ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, _message.ObjectGuid))
            {
                return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, _message.ObjectGuid);
            }
            else
            {
                return null;
            }
        }

		#region ITreeTableNode Members

		/// <summary>
		/// True, if this node has children. The MessageItem has no children.
		/// </summary>
		public bool HasChildren
		{
			get { return false;}
		}

		/// <summary>
		/// Returns the number of children of this node. The MessageItem returns 0.
		/// </summary>
		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Returns the value of the column with the index nColumnIndex.
		/// </summary>
		/// <param name="nColumnIndex">column index</param>
		/// <returns>value of this cell</returns>
		/// <exception cref="ArgumentOutOfRangeException">argument out of range</exception>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
                case MessageItem.COLUMNINDEX_DESCRIPTION:
                    Image icon = null;
                    switch (this._message.Severity)
                    {
                        case Severity.Fatal:
                            icon = MessageItem.IMAGE_FATALERROR;
                            break;
                        case Severity.Error:
                            icon = MessageItem.IMAGE_ERROR;
                            break;
                        case Severity.Warning:
                            icon = MessageItem.IMAGE_WARNING;
                            break;
                        case Severity.Info:
                            icon = MessageItem.IMAGE_INFO;
                            break;
                        case Severity.Unknown:
                        default:
                            icon = MessageItem.IMAGE_EMPTY;
                            break;
                    }

                    string prefix = string.Empty;
                    if (_message is IMessage4)
                    {
                        IMessage4 message4 = _message as IMessage4;

                        // A message-supplied icon overrides the severity icon.
                        if (message4.Icon != null)
                        {
                            icon = Bitmap.FromHicon(message4.Icon.Handle);
                        }

                        if (message4.Number.HasValue && !string.IsNullOrEmpty(message4.Prefix))
                        {
                            // Number is padded to four digits: prefix "C" and number 7 give
                            // "C0007:  ".
                            prefix = string.Format("{0}{1:d4}:  ", message4.Prefix, message4.Number); 
                        }
                    }
                    string description = prefix + _message.Text;

                    // CRLF goes first so it becomes one space, not two; every line break turns
                    // into a space so the row stays single-line.
                    description = description.Replace("\r\n", "\n");
                    description = description.Replace("\r", "\n");
                    description = description.Replace("\n", " ");

                    return new IconLabelTreeTableViewCellData(icon, description);

                case MessageItem.COLUMNINDEX_DETAILS:
					// "..." marks messages with a details handler; others leave the column empty.
					if (_message is IMessage3 && ((IMessage3)_message).DetailsHandler != null)
					{
						return "...";
					}
					else
					{
						return string.Empty;
					}
				case MessageItem.COLUMNINDEX_PROJECT:
                    return MessageListModel.GetProjectName(GetEffectiveProjectHandle());

				case MessageItem.COLUMNINDEX_OBJECT:
                    return MessageListModel.GetObjectName(GetEffectiveProjectHandle(), this._message.ObjectGuid);
				
                // Cached after the first lookup; failures cache an empty string, so the lookup
                // never repeats.
                case MessageItem.COLUMNINDEX_POSITION:
					// uses some caching
					if (_stPosition == null)
					{
						// here is the position converted in the editors syntax
						try
						{
							IMetaObject obj = GetMetaObject();
							if (obj != null)
							{
								_stPosition = obj.Object.GetPositionText(_message.Position);
							}
							if (_stPosition == null)
							{
								_stPosition = string.Empty;
							}
						}
						catch
						{
							_stPosition = string.Empty;
						}
					}
					return _stPosition;
				default:
					// Only the five column indexes above are valid.
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}		
		}

		/// <summary>
		/// The messages and catalogs in MessageView are all read-only.
		/// </summary>
		/// <param name="nColumnIndex">not used</param>
		/// <param name="value">not used</param>
		/// <exception cref="InvalidOperationException">always</exception>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <summary>
		/// This method returns -1 as MessageItems have no children.
		/// </summary>
		/// <param name="node">not used</param>
		/// <returns>-1</returns>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// The MessageItem has no children, thus this method doesn't do anything.
		/// </summary>
		/// <param name="nIndex1">not used</param>
		/// <param name="nIndex2">not used</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		/// <summary>
		/// The MessageItem has no children, thus this method also returns null.
		/// </summary>
		/// <param name="nIndex">not used</param>
		/// <returns>always null</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		/// <summary>
		/// No cell is editable
		/// </summary>
		/// <param name="nColumnIndex">irrelevant</param>
		/// <returns>always false</returns>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// The MessageItem has no children, thus it has no parent. This method returns null.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return null; }
		}
		#endregion

	}
}
