/*
 * Provides the device navigator, a view docked on the left that shows devices and redraws them on
 * online, module-status, data-source and project events. On top of the base behaviour, it
 * remembers whether a closing primary project used the HMI perspective. On the next
 * primary-project switch it compares that flag with the current option before setting the
 * perspective, and then clears the flag.
 */
namespace PELTELOR.ElreVia.DefaultNavigators
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DataSourcesObject;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.NavigatorControl;
	using PELTELOR.ElreVia.SourceControl;

	/// <summary>
	/// The same GUID serves as the type, persistence and structured-view GUID;
	/// UpdateDecorations(project, bRefill) switches HMI views to this structured view when POUs are
	/// not active.
	/// </summary>
	[TypeGuid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}")]
	public class DeviceNavigatorFactory : AbstractNavigatorFactory
	{
		/// <summary>
		/// Null means no primary project has closed since the last switch; otherwise it holds
		/// whether that project used the HMI perspective.
		/// </summary>
		Nullable<bool> _oldProjectUsedHMIPerspective = null;

		/// <summary>
		/// Unlike the HMI factories, this one does not subscribe to object added, removed, renamed
		/// or moved events, so its views are never refilled by this class.
		/// </summary>
		public DeviceNavigatorFactory()
			: base(
			"Device_Name", "Device_Description", "PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesSmall.ico",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesLarge.ico", DockingPosition.Left,
			new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"), false, Filter.Devices, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			APEnvironment.OnlineMgr.AfterApplicationLogin += new Core.Online.AfterApplicationLoginEventHandler(OnAfterApplicationLogin);
			APEnvironment.OnlineMgr.AfterApplicationLogout += new Core.Online.AfterApplicationLogoutEventHandler(OnAfterApplicationLogout);
			APEnvironment.OnlineMgr.AfterDeviceLogin += new Core.Online.AfterDeviceLoginEventHandler(OnAfterDeviceLogin);
			APEnvironment.OnlineMgr.AfterDeviceLogout += new Core.Online.AfterDeviceLogoutEventHandler(OnAfterDeviceLogout);
			APEnvironment.OnlineMgr.ApplicationStateChanged += new Core.Online.ApplicationStateChangedEventHandler(OnApplicationStateChanged);
			APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);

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
		/// Records the flag only for a primary project that is closing without an exception, and
		/// applies that project's perspective right away.
		/// </summary>
		void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			if (e.Exception == null && APEnvironment.Engine.Projects.PrimaryProject != null && e.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				_oldProjectUsedHMIPerspective = OptionHelper.IsProjectUsingHMIPerspective(e.ProjectHandle);

				HMICommon.UpdatePerspective((bool)_oldProjectUsedHMIPerspective);
			}
		}

		void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null)
			{
				oldProject.ActiveApplicationChanged -= new ProjectChangedEventHandler(OnActiveApplicationChanged);
			}

			if (newProject != null)
			{
				// For example, if the closed project used the HMI perspective (true) and
				// OptionHelper.UseHmiPerspective is now false, the values differ and
				// bPerspectiveUpdated is true. If no close was recorded (null), it is false.
				bool bPerspectiveUpdated = _oldProjectUsedHMIPerspective.HasValue && _oldProjectUsedHMIPerspective.Value != OptionHelper.UseHmiPerspective;
				HMICommon.SetPerspective(false, false, bPerspectiveUpdated);
				// Cleared so that a later switch without a preceding recorded close does not reuse
				// a stale value.
				_oldProjectUsedHMIPerspective = null;
				newProject.ActiveApplicationChanged +=new ProjectChangedEventHandler(OnActiveApplicationChanged);
				UpdateDecorations(newProject);
			}
		}

		/// <summary>
		/// Only redraws nodes; no refill happens here, unlike in the HMI factories.
		/// </summary>
		void OnActiveApplicationChanged(IProject project)
		{
			UpdateDecorations(project);
		}

		/// <summary>
		/// Each online event redraws just its object, in views of the primary project.
		/// </summary>
		void OnAfterApplicationLogin(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		void OnAfterApplicationLogout(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		void OnAfterDeviceLogin(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		void OnAfterDeviceLogout(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		void OnApplicationStateChanged(object sender, Core.Online.OnlineEventArgs e)
		{
			UpdateDecorations(-1, new Guid[] { e.GuidObject });
		}

		/// <summary>
		/// Uses the project handle carried by the event rather than the primary project.
		/// </summary>
		void OnDeviceControllerModuleStatusChanged(object sender, IModuleStatusEventArgs e)
		{
			UpdateDecorations(e.ProjectHandle, new Guid[] { e.ObjectGuid });
		}

		void OnDataSourceControllerStateChanged(object sender, DataSourceStateEventArgs e)
		{
			UpdateDecorations(e.ProjectHandle, new Guid[] { e.ObjectGuid });
		}
	}
}
