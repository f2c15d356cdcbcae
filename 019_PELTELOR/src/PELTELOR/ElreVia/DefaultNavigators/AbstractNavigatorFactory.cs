/*
 * Builds the navigator views offered to the view system and keeps every view it has built in step
 * with project, online and source-control events. The constructor looks up the name, description
 * and icons from resources and subscribes to object and source-control events. Create configures a
 * new navigator control, lets a subclass attach a project model, and records the control in
 * _createdViews as a weak reference. The event handlers all lead into the UpdateDecorations
 * overloads, which walk that list, redraw nodes of live views and drop entries whose views have
 * been collected. The HMI subclass listens to many more events, gives each control an HMI project
 * model, and on structural object changes may switch an HMI view's structured view and refill it.
 */
namespace PELTELOR.ElreVia.DefaultNavigators
{
	using System;
	using System.Drawing;
	using System.Diagnostics;
	using System.Collections;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.DataSourcesObject;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.NavigatorControl;
	using PELTELOR.ElreVia.SourceControl;
	
	/// <summary>
	/// Base view factory: holds the settings passed in by a concrete navigator and applies them to
	/// every control Create makes. A subclass must carry a TypeGuidAttribute for TypeGuid to work.
	/// </summary>
	public abstract class AbstractNavigatorFactory : IViewFactory
	{
		/// <summary>
		/// Set once in the constructor and copied onto each new control in Create; later changes to
		/// a control do not flow back here.
		/// </summary>
		string _stName;
		string _stDescription;
		Icon _smallIcon;
		Icon _largeIcon;
		DockingPosition _defaultDockingPosition;
		Guid _persistenceGuid;
		bool _bReadOnly;
		Filter _filter;
		Guid _structuredViewGuid;

		/// <summary>
		/// Holds only WeakReference entries, so this list never keeps a closed view alive. Entries
		/// whose target has been collected are removed lazily, by whichever UpdateDecorations
		/// overload next meets them.
		/// </summary>
		protected ArrayList _createdViews = new ArrayList();

		/// <summary>
		/// Any null resource argument throws ArgumentNullException before a lookup is made. Name
		/// and description come from the Strings resource type, while icons are resolved against
		/// AbstractNavigatorFactory's own type rather than the subclass's.
		/// </summary>
		public AbstractNavigatorFactory(string stNameRes, string stDescriptionRes, string stSmallIconRes, string stLargeIconRes, DockingPosition defaultDockingPosition, Guid persistenceGuid, bool bReadOnly, Filter filter, Guid structuredViewGuid)
		{
			if (stNameRes == null)
			{
				throw new ArgumentNullException("stNameRes");
			}
			if (stDescriptionRes == null)
			{
				throw new ArgumentNullException("stDescriptionRes");
			}
			if (stSmallIconRes == null)
			{
				throw new ArgumentNullException("stSmallIconRes");
			}
			if (stLargeIconRes == null)
			{
				throw new ArgumentNullException("stLargeIconRes");
			}

			_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stNameRes);
			_stDescription = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stDescriptionRes);
			_smallIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractNavigatorFactory), stSmallIconRes);
			_largeIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractNavigatorFactory), stLargeIconRes);
			_defaultDockingPosition = defaultDockingPosition;
			_persistenceGuid = persistenceGuid;
			_bReadOnly = bReadOnly;
			_filter = filter;
			_structuredViewGuid = structuredViewGuid;

			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			// Source control is optional; without it, binding and owner changes are not tracked
			// and only object modifications trigger redraws from this class.
			ISourceControl sc = APEnvironment.SourceControlOrNull;
			if (sc != null)
			{
				sc.BindingChanged += new SourceControlStateChangedEventHandler(OnSourceControlBindingChanged);
				sc.OwnerChanged += new SourceControlStateChangedEventHandler(OnSourceControlOwnerChanged);
			}
		}

		public Icon LargeIcon
		{
			get { return _largeIcon; }
		}

		public string Description
		{
			get { return _stDescription; }
		}

		/// <summary>
		/// Each call builds a fresh control; nothing is cached, so two calls give two independent
		/// views, both tracked in _createdViews.
		/// </summary>
		public virtual IView Create()
		{
			INavigatorControl navigatorControl = APEnvironment.CreateNavigatorControl();
			Debug.Assert(navigatorControl != null);
			navigatorControl.SetAppearance(_smallIcon, _largeIcon, _stName, _defaultDockingPosition, (DockingPosition)63, new NavigatorRenderingCallback(Common.RenderingCallback), this);
			navigatorControl.PersistenceGuid = _persistenceGuid;
			navigatorControl.ReadOnly = _bReadOnly;
			navigatorControl.EnablePerformAction = true;
			navigatorControl.ShowTools = true;
			navigatorControl.SortAscending = true;
			navigatorControl.SortByType = true;
			// The filter is handed over as the callback data; UpdateDecorations(project, bRefill)
			// later reads CallbackData back and expects a Filter there.
			navigatorControl.SetContent(-1, _structuredViewGuid, new NavigatorControlFilterCallback(Common.FilterCallback), _filter);
			navigatorControl.Refill();
			navigatorControl.PerformAction += new EventHandler(Common.OnPerformAction);
			navigatorControl.SelectionChanged += new EventHandler(Common.OnSelectionChanged);
			navigatorControl.FocusEnter += new EventHandler(Common.OnFocusEnter);
			navigatorControl.PopupContextMenu += new EventHandler(Common.OnPopupContextMenu);

			// Only controls implementing INavigatorControl7 get the HMI add-object filter; other
			// controls skip this step.
			if (navigatorControl is INavigatorControl7)
				((INavigatorControl7)navigatorControl).AddObjectFilterCallback = new NavigatorControlAddObjectFilterCallback(HMICommon.AddObjectFilterCallback);

			// The cast yields null when the control lacks INavigatorControl5, so an override
			// receives null in that case.
			SetNavigatorControlProjectModel(navigatorControl as INavigatorControl5);

			_createdViews.Add(new WeakReference(navigatorControl));
			return navigatorControl;
		}

		/// <summary>
		/// Extension point for subclasses to attach a project model; the base version does nothing.
		/// </summary>
		protected virtual void SetNavigatorControlProjectModel(INavigatorControl5 control) { }

		public string Name
		{
			get { return _stName; }
		}

		public Icon SmallIcon
		{
			get { return _smallIcon; }
		}

		public Guid TypeGuid
		{
			// Reads the TypeGuidAttribute of the runtime subclass, not of this base type; a
			// subclass without the attribute makes the [0] index throw.
			get { return ((TypeGuidAttribute)(GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false))[0]).Guid; }
		}

		/// <summary>
		/// Redraws every node of each live view whose ProjectHandle matches the project, passing
		/// the GUIDs of all its nodes to UpdateNodes without refilling the tree. Views of other
		/// projects are left as they are.
		/// </summary>
		internal void UpdateDecorations(IProject project)
		{
			Debug.Assert(project != null);

			// Walks backwards so RemoveAt does not shift entries still to be visited: with three
			// entries and index 1 dead, removing it at i = 1 leaves index 0 unaffected for the
			// next step.
			for (int i = _createdViews.Count - 1; i >= 0; i--)
			{
				INavigatorControl navigatorControl = ((WeakReference)_createdViews[i]).Target as INavigatorControl;
				if (navigatorControl != null && project.Handle == navigatorControl.ProjectHandle)
				{
					Guid[] objectGuids = Array.ConvertAll(navigatorControl.AllSVNodes, delegate(ISVNode svNode) { return svNode.ObjectGuid; });
					navigatorControl.UpdateNodes(objectGuids);
				}
				else if (navigatorControl == null)
				{
					_createdViews.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Same redraw as the single-argument overload, with two extra steps for each live view.
		/// HMI-filtered views are first switched to the structured view that matches
		/// HMICommon.POUsActive. When bRefill is set, the control is rebuilt before its nodes are
		/// redrawn.
		/// </summary>
		internal void UpdateDecorations(IProject project, bool bRefill)
		{
			Debug.Assert(project != null);

			for (int i = _createdViews.Count - 1; i >= 0; i--)
			{
				INavigatorControl navigatorControl = ((WeakReference)_createdViews[i]).Target as INavigatorControl;
				if (navigatorControl != null)
				{
					// A control whose callback data is null or not a Filter is treated as
					// Filter.Everything.
					Filter filter = (Filter)(navigatorControl.CallbackData != null && navigatorControl.CallbackData is Filter ? (Filter)navigatorControl.CallbackData : Filter.Everything);
					if (HMICommon.IsHMIFilter(filter))
					{
						// When POUs are active, the target is the GUID POUsNavigatorFactory uses
						// as its structured view; otherwise it is the one DeviceNavigatorFactory
						// and the HMI factories use. SetContent runs only when the view shows
						// something else, and it passes the control's own CallbackData so the
						// filter is kept.
						if (HMICommon.POUsActive && navigatorControl.StructuredViewGuid != new Guid (0x21af5390, 0x2942, 0x461a, 0xbf, 0x89, 0x95, 0x1a, 0xaf, 0x69, 0x99, 0xf1))
							navigatorControl.SetContent(-1, new Guid (0x21af5390, 0x2942, 0x461a, 0xbf, 0x89, 0x95, 0x1a, 0xaf, 0x69, 0x99, 0xf1), new NavigatorControlFilterCallback (Common.FilterCallback), navigatorControl.CallbackData);
						else if (!HMICommon.POUsActive && navigatorControl.StructuredViewGuid != new Guid (0xd9b2b2cc, 0xea99, 0x4c3b, 0xaa, 0x42, 0x1e, 0x5c, 0x49, 0xe6, 0x5b, 0x84))
							navigatorControl.SetContent(-1, new Guid (0xd9b2b2cc, 0xea99, 0x4c3b, 0xaa, 0x42, 0x1e, 0x5c, 0x49, 0xe6, 0x5b, 0x84), new NavigatorControlFilterCallback (Common.FilterCallback), navigatorControl.CallbackData);
					}
				}
			
				// The refill applies to every live view in the list, whatever its project, and it
				// runs after any SetContent above so the new structure is loaded.
				if (bRefill && navigatorControl != null)
					navigatorControl.Refill();
							
				// AllSVNodes is read after the refill, so the GUIDs passed to UpdateNodes are
				// those of the rebuilt tree.
				if (navigatorControl != null && project.Handle == navigatorControl.ProjectHandle)
				{	
					Guid[] objectGuids = Array.ConvertAll(navigatorControl.AllSVNodes, delegate(ISVNode svNode) { return svNode.ObjectGuid; });
					navigatorControl.UpdateNodes(objectGuids);
				}
				else if (navigatorControl == null)
				{
					_createdViews.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Redraws only the given objects in live views of one project. A negative handle stands
		/// for the primary project; if there is none, the handle stays as passed and is compared
		/// unchanged.
		/// </summary>
		internal void UpdateDecorations(int nProjectHandle, params Guid[] objectGuids)
		{
			if (nProjectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}

			for (int i = _createdViews.Count - 1; i >= 0; i--)
			{
				INavigatorControl navigatorControl = ((WeakReference)_createdViews[i]).Target as INavigatorControl;
				// An empty objectGuids array is still passed on as is; views of other projects are
				// skipped but kept in the list.
				if (navigatorControl != null && navigatorControl.ProjectHandle == nProjectHandle)
				{
					navigatorControl.UpdateNodes(objectGuids);
				}
				else if (navigatorControl == null)
				{
					_createdViews.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Only the modified object is redrawn, in views of the project named by the event.
		/// </summary>
		void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			UpdateDecorations(e.ProjectHandle, new Guid[] { e.ObjectGuid });
		}

		void OnSourceControlBindingChanged(object sender, SourceControlStateChangedEventArgs e)
		{
			// A change without object GUIDs is ignored; -1 makes UpdateDecorations use the primary
			// project.
			if (e.ObjectGuids != null)
			{
				UpdateDecorations(-1, e.ObjectGuids);
			}
		}

		void OnSourceControlOwnerChanged(object sender, SourceControlStateChangedEventArgs e)
		{
			if (e.ObjectGuids != null)
			{
				UpdateDecorations(-1, e.ObjectGuids);
			}
		}
	}

	/// <summary>
	/// Factory for HMI navigators. Besides the base events, it reacts to project switches, logins
	/// and logouts, application and module state, data sources and structural object changes.
	/// Structural changes refill every view, while state changes redraw single objects.
	/// </summary>
	public abstract class AbstractHMINavigatorFactory : AbstractNavigatorFactory
	{
		public AbstractHMINavigatorFactory(string stNameRes, string stDescriptionRes, string stSmallIconRes, string stLargeIconRes, DockingPosition defaultDockingPosition, Guid persistenceGuid, bool bReadOnly, Filter filter, Guid structuredViewGuid) :
			base(stNameRes, stDescriptionRes, stSmallIconRes, stLargeIconRes, defaultDockingPosition, persistenceGuid, bReadOnly, filter, structuredViewGuid)
		{
			// These handlers are attached in the constructor and kept for the factory's lifetime.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			APEnvironment.OnlineMgr.AfterApplicationLogin += new Core.Online.AfterApplicationLoginEventHandler(OnAfterApplicationLogin);
			APEnvironment.OnlineMgr.AfterApplicationLogout += new Core.Online.AfterApplicationLogoutEventHandler(OnAfterApplicationLogout);
			APEnvironment.OnlineMgr.AfterDeviceLogin += new Core.Online.AfterDeviceLoginEventHandler(OnAfterDeviceLogin);
			APEnvironment.OnlineMgr.AfterDeviceLogout += new Core.Online.AfterDeviceLogoutEventHandler(OnAfterDeviceLogout);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
			// This handler is separate from the base class's private OnObjectModified, so one
			// ObjectModified event runs both: the base redraws the single object, and this one
			// refills the views.
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectMoved += new ObjectMovedEventHandler(OnObjectMoved);
			// Active-application changes arrive both from HMIViewsUpdater.Singleton and from the
			// primary project itself, which is subscribed in OnPrimaryProjectSwitched; both routes
			// end in the same handler.
			HMIViewsUpdater.Singleton.ActiveApplicationChanged += new ProjectChangedEventHandler(OnActiveApplicationChanged);
			APEnvironment.OnlineMgr.ApplicationStateChanged += new Core.Online.ApplicationStateChangedEventHandler(OnApplicationStateChanged);

			// The device and data-source controllers are optional; their state events are tracked
			// only when they are present.
			IDeviceController dc = APEnvironment.DeviceControllerOrNull;
			if (dc != null)
			{
				dc.ModuleStatusChanged += new ModuleStatusEventHandler(OnDeviceControllerModuleStatusChanged);
			}
			IDataSourceController dcs = APEnvironment.DataSourceControllerOrNull;
			if (dcs != null)
			{
				dcs.DataSourceStateChanged += new EventHandler<DataSourceStateEventArgs>(OnDataSourceControllerStateChanged);
			}
		}

		/// <summary>
		/// Each control gets its own new HMIViewsProjectModelProvider; control is dereferenced, so
		/// it must not be null here.
		/// </summary>
		protected override void SetNavigatorControlProjectModel(INavigatorControl5 control)
		{
			HMIViewsProjectModelProvider projectModelProvider = new HMIViewsProjectModelProvider();
			control.ProjectModelProvider = projectModelProvider;
		}

		/// <summary>
		/// Structural changes refill all views and redraw those of the primary project; with no
		/// primary project open, nothing happens.
		/// </summary>
		protected void OnObjectAdded (object sender, Core.Objects.ObjectEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);
			}
		}

		protected void OnObjectRemoved (object sender, Core.Objects.ObjectRemovedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);
			}
		}

		protected void OnObjectRenamed (object sender, Core.Objects.ObjectRenamedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);
			}
		}

		protected void OnObjectModified (object sender, Core.Objects.ObjectModifiedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);
			}
		}

		protected void OnObjectMoved (object sender, Core.Objects.ObjectMovedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);
			}
		}

		/// <summary>
		/// Moves the per-project ActiveApplicationChanged subscription from the old to the new
		/// primary project. The -= with a new delegate removes the earlier one because delegates
		/// compare equal by target and method. The new project is then redrawn without a refill.
		/// </summary>
		protected void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null)
			{
				oldProject.ActiveApplicationChanged -= new ProjectChangedEventHandler(OnActiveApplicationChanged);
			}

			if (newProject != null)
			{
				newProject.ActiveApplicationChanged += new ProjectChangedEventHandler(OnActiveApplicationChanged);
				UpdateDecorations(newProject);
			}
		}

		/// <summary>
		/// A changed active application refills all views, and the refill may change which nodes
		/// exist.
		/// </summary>
		protected void OnActiveApplicationChanged(IProject project)
		{
			UpdateDecorations(project, true);
		}

		/// <summary>
		/// Online events pass -1, so only the named object is redrawn, in views of the primary
		/// project.
		/// </summary>
		protected void OnAfterApplicationLogin(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		protected void OnAfterApplicationLogout(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		protected void OnAfterDeviceLogin(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		protected void OnAfterDeviceLogout(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		protected void OnApplicationStateChanged(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		/// <summary>
		/// Module-status and data-source events carry their own project handle, so the redraw
		/// targets that project instead of assuming the primary one.
		/// </summary>
		protected void OnDeviceControllerModuleStatusChanged(object sender, IModuleStatusEventArgs e)
		{
			UpdateDecorations(e.ProjectHandle, new Guid[] { e.ObjectGuid });
		}

		void OnDataSourceControllerStateChanged(object sender, DataSourceStateEventArgs e)
		{
			UpdateDecorations(e.ProjectHandle, new Guid[] { e.ObjectGuid });
		}
	}
}
