/*
 * Tracks every open project by its handle and routes each public call to that handle's Project; an
 * unknown handle throws InvalidProjectHandleException. Tree changes, and committed edits while
 * recording is on, are wrapped in actions that Do runs and then pushes onto the project's undo
 * stack. The internal Do... methods change the Project, keep ordered parents' child lists in step
 * and raise the events, without recording anything themselves. Events always go first to this
 * manager's listeners, then to each structured view, and last to the project structure. A veto
 * comes back as an Exception in the event arguments and is thrown before anything changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// The object manager: keeps the projects that the engine opens, each with its objects, undo
	/// stack, structured views and project structure. Changes of the tree (add, rename, move,
	/// remove) are done through undoable actions; an object is changed on a copy that SetObject
	/// stores back. Every change is written to the project's working folder at once, and Save
	/// packs the working folder into the project file.
	/// </summary>
	[TypeGuid("{B7C4A2E1-53D6-4F0B-8E91-2C7D5A6B3F40}")]
	[SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectManager")]
	class ObjectManager : IObjectManager17, ISVInterceptionProvider
	{
		#region Fields

		/// <summary>
		/// One Project per handle. A handle stays here from AddProject until CloseProject or a
		/// failed load removes it.
		/// </summary>
		private readonly LDictionary<int, Project> _projects = new LDictionary<int, Project>();
		private readonly ObjectRelationshipChecker _objectRelationshipChecker = new ObjectRelationshipChecker();
		private readonly ProjectConverterFactoryManager _projectConverterFactoryManager = new ProjectConverterFactoryManager();
		private readonly ObjectFactoryManager _objectFactoryManager = new ObjectFactoryManager();
		/// <summary>
		/// Null except while a removal runs; see SetObjectsToBeDeleted.
		/// </summary>
		private LDictionary<Guid, object> _objectsToBeDeleted;

		#endregion

		#region Projects

		/// <summary>The folder under which each open project gets its working folder.</summary>
		internal static string WorkingRoot
		{
			// Every working folder lies under this one folder in the user's temp path.
			get { return Path.Combine(Path.GetTempPath(), "ElreVia.ObjectManager"); }
		}

		private static string CreateWorkingFolder()
		{
			// A new guid in "N" format (32 hex digits, no dashes) for each project, so two
			// projects never share a folder.
			string stFolder = Path.Combine(WorkingRoot, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(stFolder);
			return stFolder;
		}

		internal Project GetProject(int nProjectHandle)
		{
			Project project;
			// Unknown handles, including closed ones, throw here, and every public method that
			// takes a handle inherits this.
			if (!_projects.TryGetValue(nProjectHandle, out project))
				throw new InvalidProjectHandleException(nProjectHandle);
			return project;
		}

		private Project AddProject(int nProjectHandle, bool bNewProject)
		{
			// Handles are unique: a second project with a handle that is already open throws
			// before any folder is created.
			if (_projects.ContainsKey(nProjectHandle))
				throw new ArgumentException("A project with this handle is open already.", "nProjectHandle");
			Project project = new Project(nProjectHandle, CreateWorkingFolder(), bNewProject);
			_projects[nProjectHandle] = project;
			return project;
		}

		public void CreateProject(int nProjectHandle)
		{
			// A new project has nothing left to load, so both events follow at once.
			AddProject(nProjectHandle, true);
			RaiseProjectLoaded(nProjectHandle);
			RaiseProjectLoadFinished(nProjectHandle);
		}

		/// <summary>
		/// Reads the objects' meta data from the stream; the objects themselves are read when they
		/// are first asked for, or when the application is idle, or by FinishLoadProject.
		/// </summary>
		public void LoadProject(int nProjectHandle, Stream stream, string stStreamName)
		{
			Project project = AddProject(nProjectHandle, false);
			try
			{
				project.Load(stream, stStreamName);
				// Missing types are reported only after the meta data is read. A refusal throws
				// CancelledByUserException, which the catch below handles like any other failed
				// load.
				ReportMissingTypes(project, stStreamName);
			}
			catch
			{
				// A failed load leaves no open project behind: the handle is freed and the project
				// closed before the exception is passed on, and ProjectLoaded is never raised.
				_projects.Remove(nProjectHandle);
				project.Close();
				throw;
			}
			RaiseProjectLoaded(nProjectHandle);
			int nObjectsRemaining;
			// The finished event is raised here only if no object is left to read; otherwise
			// ProjectLoadFinished is not raised by this method.
			if (project.IsLoadFinished(out nObjectsRemaining))
				RaiseProjectLoadFinished(nProjectHandle);
		}

		/// <summary>
		/// Tells of the types the project uses that no loaded plug-in has: with a frame the user is
		/// asked whether to go on, without one the report goes to the error output. Throws when the
		/// user refuses.
		/// </summary>
		private static void ReportMissingTypes(Project project, string stStreamName)
		{
			MissingTypeInformation2[] missingTypes = project.MissingTypes.ToArray();
			if (0 == missingTypes.Length)
				return;
			Profile profile;
			string stProfileName;
			project.GetProfile(out profile, out stProfileName);
			IProjectInspectionReporter reporter = null != APEnvironment.Engine.Frame
				? (IProjectInspectionReporter)new DefaultProjectInspectionReporter()
				: new NoUiProjectInspectionReporter();
			// A null profile name is passed as an empty string.
			if (!reporter.ReportMissingTypes(missingTypes, stStreamName, stProfileName ?? string.Empty))
				throw new CancelledByUserException();
		}

		public void SaveProject(int nProjectHandle, Stream stream, string stStreamName)
		{
			Project project = GetProject(nProjectHandle);
			ProjectSavingEventArgs e = new ProjectSavingEventArgs(nProjectHandle);
			if (null != ProjectSaving)
				ProjectSaving(this, e);
			// A listener's veto stops the save before anything is written.
			if (null != e.Exception)
				throw e.Exception;
			project.Save(stream, stStreamName);
			((UndoManager)project.UndoManager).CreateSavePoint();
			// The save point is set only after Save has returned, so a failed write leaves the
			// project dirty. The dirty event then reports the new state.
			RaiseProjectDirtyChanged(nProjectHandle);
			if (null != ProjectSaved)
				ProjectSaved(this, new ProjectSavedEventArgs(nProjectHandle));
		}

		public void CloseProject(int nProjectHandle)
		{
			Project project = GetProject(nProjectHandle);
			ProjectClosingEventArgs e = new ProjectClosingEventArgs(nProjectHandle);
			// A listener's veto keeps the project open and registered.
			if (null != ProjectClosing)
				ProjectClosing(this, e);
			if (null != e.Exception)
				throw e.Exception;
			// The handle is removed before Close. During and after closing, ExistsProject is
			// therefore false, and this project's meta-objects no longer load or raise property
			// events.
			_projects.Remove(nProjectHandle);
			project.Close();
			if (null != ProjectClosed)
				ProjectClosed(this, new ProjectClosedEventArgs(nProjectHandle));
		}

		public bool ExistsProject(int nProjectHandle)
		{
			return _projects.ContainsKey(nProjectHandle);
		}

		public bool IsProjectDirty(int nProjectHandle)
		{
			// Read from the project's undo manager, where SaveProject sets the save point.
			return ((UndoManager)GetProject(nProjectHandle).UndoManager).Dirty;
		}

		#endregion

		#region Events

		public event ObjectAddingEventHandler ObjectAdding;
		public event ObjectEventHandler ObjectAdded;
		public event ObjectRenamingEventHandler ObjectRenaming;
		public event ObjectRenamedEventHandler ObjectRenamed;
		public event ObjectCancelEventHandler ObjectRemoving;
		public event ObjectRemovedEventHandler ObjectRemoved;
		public event ObjectMovingEventHandler ObjectMoving;
		public event ObjectMovedEventHandler ObjectMoved;
		/// <summary>
		/// Raised by GetObjectToModify before a copy is handed out; a listener vetoes by setting
		/// the Exception.
		/// </summary>
		public event ObjectCancelEventHandler ObjectModificationRequested;
		public event ObjectEventHandler ObjectModifying;
		public event ObjectModifiedEventHandler ObjectModified;
		public event ObjectEventHandler ObjectLoaded;
		public event ObjectPropertyModifyingEventHandler ObjectPropertyModifying;
		public event EventHandler<ObjectPropertyEventArgs> ObjectPropertyModified;
		public event ProjectLoadedEventHandler ProjectLoaded;
		public event ProjectLoadFinishedEventHandler ProjectLoadFinished;
		public event EventHandler<ProjectSavingEventArgs> ProjectSaving;
		public event EventHandler<ProjectSavedEventArgs> ProjectSaved;
		public event ProjectClosingEventHandler ProjectClosing;
		public event ProjectClosedEventHandler ProjectClosed;

		/// <summary>An object's stored data was set back into it (a transaction rolled back).</summary>
		public event EventHandler<ObjectSetEventArgs> ObjectSet;

		/// <summary>A project's dirty state changed; the handler gets the project handle.</summary>
		public event Action<int> ProjectDirtyChanged;

		/// <summary>Asked for the password of an encrypted project being loaded; no answer cancels the load.</summary>
		public event EventHandler<PromptEncryptionPasswordEventArgs> PromptEncryptionPassword;

		public event EventHandler<UnknownDataWarningEventArgs> UnknownDataWarning;
		public event EventHandler<LossOfDataWarningEventArgs> LossOfDataWarning;
		public event EventHandler<UnserializableDataErrorEventArgs> UnserializableDataError;

		public event SVNodesPastingInterceptionHandler SVNodesPastingInterception;
		public event EventHandler<SVNodesRemovingEventArgs> SVNodesRemovingInterception;

		#endregion

		#region Services

		public IObjectFactoryManager ObjectFactoryManager
		{
			get { return _objectFactoryManager; }
		}

		public IProjectConverterFactoryManager ProjectConverterFactoryManager
		{
			get { return _projectConverterFactoryManager; }
		}

		internal ObjectRelationshipChecker ObjectRelationshipChecker
		{
			get { return _objectRelationshipChecker; }
		}

		#endregion

		#region Reading

		public Guid[] GetAllObjects(int nProjectHandle)
		{
			return GetProject(nProjectHandle).GetAllObjects();
		}

		public Guid[] GetAllObjects(int nProjectHandle, string stName)
		{
			return GetProject(nProjectHandle).GetAllObjects(stName);
		}

		public Guid[] GetAllObjects(int nProjectHandle, string[] namePath)
		{
			return GetProject(nProjectHandle).GetAllObjects(namePath);
		}

		public int GetObjectCount(int nProjectHandle)
		{
			return GetProject(nProjectHandle).ObjectCount;
		}

		public bool ExistsObject(int nProjectHandle, Guid objectGuid)
		{
			// Short-circuits, so an unknown handle gives false instead of throwing.
			return ExistsProject(nProjectHandle) && GetProject(nProjectHandle).ExistsObject(objectGuid);
		}

		public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
		{
			return GetProject(nProjectHandle).GetMetaObjectStub(objectGuid);
		}

		public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
		{
			return GetProject(nProjectHandle).GetObjectToRead(objectGuid);
		}

		public bool IsObjectLoaded(int nProjectHandle, Guid objectGuid)
		{
			return GetProject(nProjectHandle).IsObjectLoaded(objectGuid);
		}

		public string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
		{
			return GetProject(nProjectHandle).GetUniqueName(parentObjectGuid, namespaceGuid, stBaseName, out conflictingObjectGuid);
		}

		public string[] GetObjectNamePath(int nProjectHandle, Guid objectGuid)
		{
			return GetProject(nProjectHandle).GetObjectNamePath(objectGuid);
		}

		/// <summary>The names from the top down to the object, separated by slashes.</summary>
		public string GetFullName(int nProjectHandle, Guid objectGuid)
		{
			// For example, the path Device, Plc Logic, App gives "Device/Plc Logic/App";
			// GetDottedFullName gives "Device.Plc Logic.App".
			return string.Join("/", GetObjectNamePath(nProjectHandle, objectGuid));
		}

		public string GetDottedFullName(int nProjectHandle, Guid objectGuid)
		{
			return string.Join(".", GetObjectNamePath(nProjectHandle, objectGuid));
		}

		public IUndoManager GetUndoManager(int nProjectHandle)
		{
			return GetProject(nProjectHandle).UndoManager;
		}

		public IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid)
		{
			return GetProject(nProjectHandle).GetStructuredView(structuredViewGuid);
		}

		public IProjectStructure GetProjectStructure(int nProjectHandle)
		{
			return GetProject(nProjectHandle).ProjectStructure;
		}

		public DateTime GetLastChange(int nProjectHandle)
		{
			return GetProject(nProjectHandle).GetLastChange();
		}

		public void FinishLoadProject(int nProjectHandle)
		{
			GetProject(nProjectHandle).FinishLoad();
		}

		public bool IsLoadProjectFinished(int nProjectHandle, out int nObjectsRemaining)
		{
			return GetProject(nProjectHandle).IsLoadFinished(out nObjectsRemaining);
		}

		internal ParentInfo CreateParentInfo(int nProjectHandle, Guid objectGuid)
		{
			return GetProject(nProjectHandle).CreateParentInfo(objectGuid);
		}

		#endregion

		#region Modifying

		public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
		{
			Project project = GetProject(nProjectHandle);
			ObjectCancelEventArgs e = new ObjectCancelEventArgs(nProjectHandle, objectGuid);
			if (null != ObjectModificationRequested)
				ObjectModificationRequested(this, e);
			// A veto throws before any copy is made.
			if (null != e.Exception)
				throw e.Exception;
			return project.GetObjectToModify(objectGuid);
		}

		public IMetaObject GetObjectToModify(IMetaObject metaObject)
		{
			if (null == metaObject)
				throw new ArgumentNullException("metaObject");
			// A meta-object that is already a modifiable copy is returned as is, so asking again
			// raises no second request event.
			if (IsObjectToModify(metaObject))
				return metaObject;
			return GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}

		public bool IsObjectToModify(IMetaObject metaObject)
		{
			if (null == metaObject)
				throw new ArgumentNullException("metaObject");
			return ExistsProject(metaObject.ProjectHandle) && GetProject(metaObject.ProjectHandle).IsObjectToModify(metaObject);
		}

		public void SetObject(IMetaObject metaObject, bool bCommit)
		{
			// Called without an editor, so ObjectModified carries null as its editor.
			SetObject(metaObject, bCommit, null);
		}

		/// <summary>
		/// Stores the copy from GetObjectToModify (bCommit), or gives it up. While the project
		/// records object modifications, the change is stored as an undoable action.
		/// </summary>
		public void SetObject(IMetaObject metaObject, bool bCommit, object editor)
		{
			if (null == metaObject)
				throw new ArgumentNullException("metaObject");
			Project project = GetProject(metaObject.ProjectHandle);
			// Only a commit is recorded. Giving a copy up, or committing while recording is off,
			// goes straight to DoSetObject and leaves no undo entry.
			if (bCommit && project.ObjectModificationRecording)
			{
				project.PrepareSetObject(metaObject);
				// The object is cloned into the action, so later edits of the caller's copy do not
				// change what the action stores.
				SetObjectAction action = new SetObjectAction(this, metaObject.ProjectHandle, metaObject.ObjectGuid,
					(IObject)metaObject.Object.Clone(), project.UndoSetObjectNotificationHandler);
				Do(project, action);
				return;
			}
			DoSetObject(metaObject, bCommit, -1L, editor);
		}

		/// <summary>Turns the recording of object modifications as undoable actions on or off.</summary>
		internal void SetObjectModificationRecording(int nProjectHandle, bool bRecording, UndoSetObjectNotificationHandler undoNotificationHandler)
		{
			GetProject(nProjectHandle).SetObjectModificationRecording(bRecording, undoNotificationHandler);
		}

		internal void DoSetObject(IMetaObject metaObject, bool bCommit, long nNewTimestamp, object editor)
		{
			Project project = GetProject(metaObject.ProjectHandle);
			// Modifying listeners hear of the change before it is stored, and only for a commit.
			if (bCommit && null != ObjectModifying)
				ObjectModifying(this, new ObjectEventArgs(metaObject.ProjectHandle, metaObject.ObjectGuid));
			bool bUndone;
			project.SetObject(metaObject, bCommit, nNewTimestamp, out bUndone);
			// When the project reports bUndone, no ObjectModified is raised.
			if (bCommit && !bUndone)
				RaiseObjectModified(new ObjectModifiedEventArgs(metaObject.ProjectHandle, metaObject.ObjectGuid, editor));
		}

		#endregion

		#region Tree changes

		/// <summary>Does the action and records it on the project's undo stack.</summary>
		private static void Do(Project project, IUndoableAction action)
		{
			try
			{
				// Redo also performs the change the first time, so the action alone holds how to
				// do and undo it.
				action.Redo();
			}
			catch
			{
				IDisposable disposable = action as IDisposable;
				if (null != disposable)
					disposable.Dispose();
				// A failed action is disposed and never reaches the undo stack, so the stack only
				// receives actions that ran through.
				throw;
			}
			project.UndoManager.AddAction(action);
		}

		/// <summary>Adds the object (a copy of it) and returns its guid, or the guid of the object it was merged into.</summary>
		public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			return AddObject(nProjectHandle, new ParentInfo(parentObjectGuid), objectGuid, obj, stName, nIndex);
		}

		internal Guid AddObject(int nProjectHandle, ParentInfo parentInfo, Guid objectGuid, IObject obj, string stName, int nIndex)
		{
			if (null == obj)
				throw new ArgumentNullException("obj");
			if (null == stName)
				throw new ArgumentNullException("stName");
			Project project = GetProject(nProjectHandle);
			AddObjectAction action = new AddObjectAction(this, nProjectHandle, parentInfo, objectGuid, obj, stName, nIndex, false, null);
			Do(project, action);
			// When the object was merged into an existing one, the caller gets that object's guid
			// instead of the one it passed.
			return Guid.Empty != action.MergeTarget ? action.MergeTarget : objectGuid;
		}

		internal Guid DoAddObject(int nProjectHandle, ParentInfo parentInfo, Guid objectGuid, IObject obj, string stName, int nIndex,
			bool bNoChecks, IObjectProperty[] properties, IPastedObject pastedObject, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			// Adding, updating the parent's child order and raising ObjectAdded are three methods,
			// so callers can also run them separately; here they run in that order.
			Guid newObjectGuid = DoAddObjectWithoutOnObjectAdded(nProjectHandle, parentInfo, objectGuid, obj, stName, nIndex,
				bNoChecks, properties, pastedObject, out mergeTarget, out mergeTargetOriginal);
			int nEventIndex;
			// ObjectAdded is raised only when the add produced a new object rather than a merge.
			ObjectAddedEventArgs e = DoAddObjectHandleChildAttition(nProjectHandle, nIndex, pastedObject, mergeTarget, newObjectGuid, false, out nEventIndex);
			if (null != e)
				DoAddObjectCallOnObjectAdded(e, nEventIndex);
			return newObjectGuid;
		}

		/// <summary>Adds the object to the project; listeners of ObjectAdding may veto it first.</summary>
		internal Guid DoAddObjectWithoutOnObjectAdded(int nProjectHandle, ParentInfo parentInfo, Guid objectGuid, IObject obj, string stName, int nIndex,
			bool bNoChecks, IObjectProperty[] properties, IPastedObject pastedObject, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			Project project = GetProject(nProjectHandle);
			// The ObjectAddingEventArgs2 variant carries the pasted object, so listeners can tell
			// a paste from a plain add.
			ObjectAddingEventArgs e = null != pastedObject
				? new ObjectAddingEventArgs2(nProjectHandle, parentInfo.ObjectGuid, objectGuid, obj, stName, pastedObject)
				: new ObjectAddingEventArgs(nProjectHandle, parentInfo.ObjectGuid, objectGuid, obj, stName);
			if (null != ObjectAdding)
				ObjectAdding(this, e);
			if (null != e.Exception)
				throw e.Exception;
			// Structured views are told after this manager's listeners, and the project adds the
			// object only after both have been told.
			project.ForeachStructuredViewRaiseObjectAdding(e, parentInfo);
			return project.AddObject(parentInfo.ObjectGuid, objectGuid, obj, stName, nIndex, bNoChecks,
				WithFolders(properties, parentInfo), out mergeTarget, out mergeTargetOriginal);
		}

		/// <summary>The properties, with the folders of the parent info in place of any folder property they hold.</summary>
		private static IObjectProperty[] WithFolders(IObjectProperty[] properties, ParentInfo parentInfo)
		{
			// For example, a parent info with folders in two views yields one SVFoldersProperty
			// holding both folder guids, which replaces any folders property passed in. With no
			// such views, the array is returned as given, even when it is null.
			Guid[] structuredViews = parentInfo.StructuredViewsWithFolder;
			if (0 == structuredViews.Length)
				return properties;
			LList<IObjectProperty> result = new LList<IObjectProperty>();
			if (null != properties)
				result.AddRange(properties.Where(p => !(p is ISVFoldersProperty)));
			SVFoldersProperty folders = new SVFoldersProperty();
			foreach (Guid structuredViewGuid in structuredViews)
				folders.SetParentObject(structuredViewGuid, parentInfo.GetFolderObjectGuid(structuredViewGuid));
			result.Add(folders);
			return result.ToArray();
		}

		/// <summary>
		/// Tells a parent that orders its children of the new child, and prepares the event of the
		/// addition; null when the object was merged into another instead.
		/// </summary>
		internal ObjectAddedEventArgs DoAddObjectHandleChildAttition(int nProjectHandle, int nIndex, IPastedObject pastedObject, Guid mergeTarget, Guid newObjectGuid, bool bMultiple, out int nEventIndex)
		{
			nEventIndex = nIndex;
			// A merge, or an add that produced no object, gives no event; nEventIndex then stays
			// the requested index.
			if (Guid.Empty != mergeTarget || Guid.Empty == newObjectGuid)
				return null;
			Project project = GetProject(nProjectHandle);
			IMetaObjectStub stub = project.GetMetaObjectStub(newObjectGuid);
			if (Guid.Empty != stub.ParentObjectGuid)
			{
				IOrderedSubObjects parent = ChangeChildren(project, stub.ParentObjectGuid, p => p.AddChild(newObjectGuid, nIndex));
				// The event index becomes the position the ordering parent actually gave the
				// child, which can differ from nIndex.
				if (null != parent)
					nEventIndex = parent.GetChildIndex(newObjectGuid);
			}
			return new ObjectAddedEventArgs(nProjectHandle, newObjectGuid, pastedObject);
		}

		/// <summary>
		/// Changes the children of a parent that orders them and stores it, so that a save keeps the
		/// order (a change of the object read is not stored). A copy an editor holds gets the change
		/// too and stays handed out, so that the editor stores it with its own changes. Null when the
		/// parent does not order its children.
		/// </summary>
		private static IOrderedSubObjects ChangeChildren(Project project, Guid parentObjectGuid, Action<IOrderedSubObjects> change)
		{
			// The read copy decides: a parent that does not order its children is left untouched
			// and null is returned.
			if (!(project.GetObjectToRead(parentObjectGuid).Object is IOrderedSubObjects))
				return null;
			bool bUndone;
			MetaObject held = project.GetObjectInModification(parentObjectGuid);
			// The editor's copy is taken out of the project's in-modification slot while the
			// parent is stored, then gets the same change and is put back. The stored parent and
			// the editor's copy therefore list the same children.
			project.SetObjectInModification(parentObjectGuid, null);
			IMetaObject parent = project.GetObjectToModify(parentObjectGuid);
			change((IOrderedSubObjects)parent.Object);
			// Stored directly on the project, without an undoable action and without the
			// ObjectModified event.
			project.SetObject(parent, true, -1L, out bUndone);
			if (null != held)
			{
				change((IOrderedSubObjects)held.Object);
				project.SetObjectInModification(parentObjectGuid, held);
			}
			// Callers read the child's index from this stored copy.
			return (IOrderedSubObjects)parent.Object;
		}

		internal void DoAddObjectCallOnObjectAdded(ObjectAddedEventArgs e, int nEventIndex)
		{
			Project project = GetProject(e.ProjectHandle);
			if (null != ObjectAdded)
				ObjectAdded(this, e);
			project.ForeachStructuredViewRaiseObjectAdded(e);
			project.ProjectStructure.HandleObjectAdded(e);
		}

		public void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName)
		{
			Project project = GetProject(nProjectHandle);
			ObjectRenamingEventArgs e = new ObjectRenamingEventArgs(nProjectHandle, objectGuid, stNewName);
			if (null != ObjectRenaming)
				ObjectRenaming(this, e);
			if (null != e.Exception)
				throw e.Exception;
			// A rename veto throws before the action is created.
			Do(project, new RenameObjectAction(this, nProjectHandle, objectGuid, stNewName));
		}

		internal void DoRenameObject(int nProjectHandle, Guid objectGuid, string stNewName)
		{
			Project project = GetProject(nProjectHandle);
			// The old name is read before renaming, for the renamed event.
			string stOldName = project.GetMetaObjectStub(objectGuid).Name;
			bool bUndone;
			MetaObject held = project.GetObjectInModification(objectGuid);
			project.SetObjectInModification(objectGuid, null);
			project.RenameObject(objectGuid, stNewName);
			// The object follows its new name (a declaration's header), stored at once, so that a
			// save keeps it.
			IMetaObject metaObject = project.GetObjectToModify(objectGuid);
			metaObject.Object.HandleRenamed();
			project.SetObject(metaObject, true, -1L, out bUndone);
			// A copy an editor holds follows the new name too and stays that editor's copy.
			if (null != held)
			{
				// The editor's copy takes the new name as well, so its meta data matches the
				// stored object.
				held.Name = stNewName;
				held.Object.HandleRenamed();
				project.SetObjectInModification(objectGuid, held);
			}
			ObjectRenamedEventArgs e = new ObjectRenamedEventArgs(nProjectHandle, objectGuid, stOldName, stNewName);
			if (null != ObjectRenamed)
				ObjectRenamed(this, e);
			project.ForeachStructuredViewRaiseObjectRenamed(e);
			project.ProjectStructure.HandleObjectRenamed(e);
		}

		public void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex)
		{
			Project project = GetProject(nProjectHandle);
			ObjectMovingEventArgs e = new ObjectMovingEventArgs(nProjectHandle, objectGuid, newParentObjectGuid, nNewIndex);
			if (null != ObjectMoving)
				ObjectMoving(this, e);
			if (null != e.Exception)
				throw e.Exception;
			Do(project, new MoveObjectAction(this, nProjectHandle, objectGuid, newParentObjectGuid, nNewIndex));
		}

		internal void DoMoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex, bool bNoChecks, bool bAddingObject, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			Project project = GetProject(nProjectHandle);
			// The old parent is read before the move, because the child lists and the event need
			// it.
			Guid oldParentObjectGuid = project.GetMetaObjectStub(objectGuid).ParentObjectGuid;
			project.MoveObject(objectGuid, newParentObjectGuid, nNewIndex, bNoChecks, bAddingObject, out mergeTarget, out mergeTargetOriginal);
			// A move that merged the object into another ends here, with no child list changes and
			// no ObjectMoved.
			if (Guid.Empty != mergeTarget)
				return;
			// The old parent loses the child only when the parent changes. The top level (the
			// empty guid) keeps no child list.
			if (oldParentObjectGuid != newParentObjectGuid && Guid.Empty != oldParentObjectGuid)
			{
				IMetaObject moved = project.GetObjectToRead(objectGuid);
				ChangeChildren(project, oldParentObjectGuid, p => p.RemoveChild(moved));
			}
			if (Guid.Empty != newParentObjectGuid)
				ChangeChildren(project, newParentObjectGuid, p => p.AddChild(objectGuid, nNewIndex));
			ObjectMovedEventArgs e = new ObjectMovedEventArgs(nProjectHandle, objectGuid, oldParentObjectGuid, newParentObjectGuid);
			if (null != ObjectMoved)
				ObjectMoved(this, e);
			project.ForeachStructuredViewRaiseObjectMoved(e);
			project.ProjectStructure.HandleObjectMoved(e);
		}

		public void RemoveObject(int nProjectHandle, Guid objectGuid)
		{
			RemoveObject(nProjectHandle, objectGuid, true);
		}

		public void RemoveObjectWithoutParentCheck(int nProjectHandle, Guid objectGuid)
		{
			// The same removal, but without the parent relationship check.
			RemoveObject(nProjectHandle, objectGuid, false);
		}

		/// <summary>Removes the object with everything below it; listeners of ObjectRemoving may veto it first.</summary>
		private void RemoveObject(int nProjectHandle, Guid objectGuid, bool bCheckParentRelationships)
		{
			Project project = GetProject(nProjectHandle);
			ObjectCancelEventArgs e = new ObjectCancelEventArgs(nProjectHandle, objectGuid);
			if (null != ObjectRemoving)
				ObjectRemoving(this, e);
			if (null != e.Exception)
				throw e.Exception;
			Do(project, new RemoveObjectAction(this, nProjectHandle, objectGuid, bCheckParentRelationships));
		}

		/// <summary>
		/// Removes one object of a removal whose root is rootObjectGuid. With bSimulate, only checks
		/// that the parent accepts to lose it.
		/// </summary>
		internal void DoRemoveObject(int nRootProjectHandle, Guid rootObjectGuid, int nProjectHandle, Guid objectGuid, bool bCheckParentRelationships, bool bSimulate)
		{
			Project project = GetProject(nProjectHandle);
			if (bSimulate)
			{
				// A simulation only lets the project check the removal; nothing changes and no
				// event is raised.
				project.RemoveObject(objectGuid, bCheckParentRelationships, true);
				return;
			}
			IMetaObject metaObject = project.GetObjectToRead(objectGuid);
			// Cloned before removal, so the event still carries the object's data and parent.
			IMetaObject removed = (IMetaObject)metaObject.Clone();
			project.RemoveObject(objectGuid, bCheckParentRelationships, false);
			// The parent's child list is updated only if the parent is still in the project, so a
			// parent already removed in the same removal is skipped.
			if (Guid.Empty != removed.ParentObjectGuid && project.ExistsObject(removed.ParentObjectGuid))
				ChangeChildren(project, removed.ParentObjectGuid, p => p.RemoveChild(removed));
			ObjectRemovedEventArgs e = new ObjectRemovedEventArgs(nProjectHandle, objectGuid, removed);
			if (null != ObjectRemoved)
				ObjectRemoved(this, e);
			project.ForeachStructuredViewRaiseObjectRemoved(e);
			project.ProjectStructure.HandleObjectRemoved(e);
		}

		/// <summary>The objects a running removal is about to remove (null when none runs).</summary>
		internal void SetObjectsToBeDeleted(LDictionary<Guid, object> objectsToBeDeleted)
		{
			// While this is set, RaiseObjectModified drops events for the listed objects; null
			// turns that off.
			_objectsToBeDeleted = objectsToBeDeleted;
		}

		internal bool IsObjectToBeDeleted(Guid objectGuid)
		{
			return null != _objectsToBeDeleted && _objectsToBeDeleted.ContainsKey(objectGuid);
		}

		#endregion

		#region Auxiliary files

		public string[] GetAuxiliaryFileEntries(int nProjectHandle)
		{
			return GetProject(nProjectHandle).GetAuxiliaryFileEntries();
		}

		public bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName)
		{
			return GetProject(nProjectHandle).ExistsAuxiliaryFileEntry(stName);
		}

		public void GetAuxiliaryFileEntry(int nProjectHandle, string stName, Stream writableStream)
		{
			GetProject(nProjectHandle).GetAuxiliaryFileEntry(stName, writableStream);
		}

		public void PutAuxiliaryFileEntry(int nProjectHandle, string stName, Stream readableStream)
		{
			Project project = GetProject(nProjectHandle);
			project.PutAuxiliaryFileEntry(stName, readableStream);
		}

		#endregion

		#region Storage profile and encryption

		public bool GetProfile(int nProjectHandle, out Profile profile, out string stProfileName)
		{
			return GetProject(nProjectHandle).GetProfile(out profile, out stProfileName);
		}

		public void ForceUpgradeStorageProfile(int nProjectHandle)
		{
			GetProject(nProjectHandle).ForceUpgradeStorageProfile();
		}

		/// <summary>
		/// True when the project is stored with the running profile, or the user agrees to upgrade
		/// it so that the object can be changed.
		/// </summary>
		public bool UpgradeStorageProfileWithUserInteraction(int nProjectHandle, Guid objectGuid)
		{
			Project project = GetProject(nProjectHandle);
			Profile profile;
			string stProfileName;
			// Returns true without asking when the project has no stored profile, or when its
			// profile name matches the running one, ignoring case.
			if (!project.GetProfile(out profile, out stProfileName) || string.Equals(stProfileName, APEnvironment.ProfileName, StringComparison.OrdinalIgnoreCase))
				return true;
			string stMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "PromptUpgradeStorageProfile"),
				GetFullName(nProjectHandle, objectGuid), stProfileName, APEnvironment.ProfileName);
			// The prompt defaults to No. Any answer but Yes leaves the profile unchanged and
			// returns false.
			if (APEnvironment.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.No) != PromptResult.Yes)
				return false;
			project.ForceUpgradeStorageProfile();
			return true;
		}

		public IEnumerable<Guid> GetUnserializableTypes(int nProjectHandle, Profile profile)
		{
			return GetProject(nProjectHandle).GetUnserializableTypes(profile);
		}

		public void EnableEncryption(int nProjectHandle, string stPassword)
		{
			GetProject(nProjectHandle).EnableEncryption(stPassword);
		}

		public void DisableEncryption(int nProjectHandle)
		{
			GetProject(nProjectHandle).DisableEncryption();
		}

		public string GetEncryptionPassword(int nProjectHandle)
		{
			return GetProject(nProjectHandle).GetEncryptionPassword();
		}

		public IDongleEncryption GetDongleEncryption(int nProjectHandle)
		{
			return GetProject(nProjectHandle).GetDongleEncryption();
		}

		public void EnableX509ProjectEncryption(int nProjectHandle, IList<X509Certificate2> x509CircleOfTrust)
		{
			GetProject(nProjectHandle).EnableX509Encryption(x509CircleOfTrust);
		}

		public IList<X509Certificate2> GetX509CircleOfTrust(int nProjectHandle)
		{
			return GetProject(nProjectHandle).GetX509Encryption();
		}

		#endregion

		#region Raising events for the projects

		internal string RaisePromptEncryptionPassword(Stream stream, string stStreamName, string stWorkingFolder)
		{
			PromptEncryptionPasswordEventArgs e = new PromptEncryptionPasswordEventArgs();
			e.Stream = stream;
			e.StreamName = stStreamName;
			if (null != PromptEncryptionPassword)
				PromptEncryptionPassword(this, e);
			// Null when nobody handles the event or no password was given.
			return e.Password;
		}

		internal void RaiseProjectLoaded(int nProjectHandle)
		{
			if (null != ProjectLoaded)
				ProjectLoaded(this, new ProjectLoadedEventArgs(nProjectHandle));
		}

		internal void RaiseProjectLoadFinished(int nProjectHandle)
		{
			if (null != ProjectLoadFinished)
				ProjectLoadFinished(this, new ProjectLoadFinishedEventArgs(nProjectHandle));
		}

		internal void RaiseProjectDirtyChanged(int nProjectHandle)
		{
			if (null != ProjectDirtyChanged)
				ProjectDirtyChanged(nProjectHandle);
		}

		internal void RaiseObjectLoaded(int nProjectHandle, Guid objectGuid)
		{
			ObjectEventArgs e = new ObjectEventArgs(nProjectHandle, objectGuid);
			if (null != ObjectLoaded)
				ObjectLoaded(this, e);
			// This manager's listeners first, then the structured views.
			GetProject(nProjectHandle).ForeachStructuredViewRaiseObjectLoaded(e);
		}

		internal void RaiseObjectModified(ObjectModifiedEventArgs e)
		{
			// Objects of a running removal get no modified event at all, not even in the views or
			// the project structure.
			if (IsObjectToBeDeleted(e.ObjectGuid))
				return;
			if (null != ObjectModified)
				ObjectModified(this, e);
			Project project = GetProject(e.ProjectHandle);
			project.ForeachStructuredViewRaiseObjectModified(e);
			project.ProjectStructure.HandleObjectModified(e);
		}

		internal void RaiseObjectSet(ObjectSetEventArgs e)
		{
			if (null != ObjectSet)
				ObjectSet(this, e);
		}

		/// <summary>Returns the exception of a listener that vetoes the property change, or null.</summary>
		internal Exception RaiseObjectPropertyModifying(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
		{
			ObjectPropertyCancelEventArgs e = new ObjectPropertyCancelEventArgs(nProjectHandle, objectGuid, oldProperty, newProperty);
			if (null != ObjectPropertyModifying)
				ObjectPropertyModifying(this, e);
			// Returned instead of thrown, so the caller decides; MetaObject throws it before
			// storing anything.
			return e.Exception;
		}

		internal void RaiseObjectPropertyModified(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
		{
			ObjectPropertyEventArgs e = new ObjectPropertyEventArgs(nProjectHandle, objectGuid, oldProperty, newProperty);
			if (null != ObjectPropertyModified)
				ObjectPropertyModified(this, e);
			GetProject(nProjectHandle).ForeachStructuredViewRaiseObjectPropertyModified(e);
		}

		internal void RaiseUnknownDataWarning(UnknownDataWarningEventArgs e)
		{
			if (null != UnknownDataWarning)
				UnknownDataWarning(this, e);
		}

		internal void RaiseLossOfDataWarning(LossOfDataWarningEventArgs e)
		{
			if (null != LossOfDataWarning)
				LossOfDataWarning(this, e);
		}

		internal void RaiseUnserializableDataError(UnserializableDataErrorEventArgs e)
		{
			if (null != UnserializableDataError)
				UnserializableDataError(this, e);
		}

		public void RaiseNodesPasting(IStructuredView structuredView, SVNodesPastingEventArgs e)
		{
			// Handlers receive the structured view as the sender, not this manager.
			if (null != SVNodesPastingInterception)
				SVNodesPastingInterception(structuredView, e);
		}

		internal void RaiseNodesRemoving(IStructuredView structuredView, SVNodesRemovingEventArgs e)
		{
			if (null != SVNodesRemovingInterception)
				SVNodesRemovingInterception(structuredView, e);
		}

		#endregion
	}
}
