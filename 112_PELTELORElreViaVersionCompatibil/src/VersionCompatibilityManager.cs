using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// Checks, once the primary project has finished loading (it is primary and all its objects
	/// are read; once per project), whether the versions it uses
	/// (libraries and the rest that the version selection control providers offer) have newer
	/// ones, as the flags set for that project say:
	/// - a Force flag (or CustomsOnly) takes those providers; where they report newer versions
	///   everything is set to the newest versions and saved without asking, unless
	///   NoAutomaticVersionUpdate is set: then the dialog asks, in the frame;
	/// - otherwise, when the user's option says so or VersionCompatibility is set, the dialog
	///   shows the providers with newer versions, in the frame.
	/// The flags hold for one project: they go back to Default once it was checked. Saving goes
	/// through stages (BeginStage, EndStage) for those who watch the environment being updated.
	/// </summary>
	[TypeGuid("{9C5C1B7A-4E2D-4B0F-8C63-2F8E6A1D4B57}")]
	[SystemInterface("PELTELOR.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager")]
	public class VersionCompatibilityManager : IVersionCompatibilityManager4, ISystemInstanceRequiresInitialization
	{
		private const VersionUpdateFlags FORCE_FLAGS = VersionUpdateFlags.ForceLMMRefresh | VersionUpdateFlags.ForceLibraryRefresh
			| VersionUpdateFlags.ForceVisuRefresh | VersionUpdateFlags.ForceVisuStylesRefresh | VersionUpdateFlags.ForceDeviceRefresh | VersionUpdateFlags.CustomsOnly;

		private VersionUpdateFlags _flags = VersionUpdateFlags.Default;

		public event Action<UpdateEnvironmentStage> BeginStage;

		public event Action<UpdateEnvironmentStage> EndStage;

		public VersionUpdateFlags VersionUpdateFlags
		{
			get { return _flags; }
		}

		public void SetVersionUpdateFlags(VersionUpdateFlags flags)
		{
			_flags = flags;
		}

		public void OnAllSystemInstancesAvailable()
		{
			IObjectManager objectMgr = APEnvironment.ObjectMgr;
			if (objectMgr != null)
				objectMgr.ProjectLoadFinished += OnProjectLoadFinished;
			APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += OnAfterPrimaryProjectSwitched;
		}

		private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			CheckWhenLoaded();
		}

		private void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			CheckWhenLoaded();
		}

		/// <summary>The primary project that was checked last, so that each is checked once.</summary>
		private IProject _checkedProject;

		private void CheckWhenLoaded()
		{
			IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
			int nObjectsRemaining;
			if (primary == null || primary == _checkedProject || !APEnvironment.ObjectMgr.ExistsProject(primary.Handle)
				|| !APEnvironment.ObjectMgr.IsLoadProjectFinished(primary.Handle, out nObjectsRemaining))
				return;
			_checkedProject = primary;
			CheckPrimaryProject();
		}

		/// <summary>
		/// Checks the primary project as the flags say (see the class); true when versions were
		/// updated or the dialog was shown.
		/// </summary>
		public bool CheckPrimaryProject()
		{
			VersionUpdateFlags flags = _flags;
			_flags = VersionUpdateFlags.Default;
			bool bForced = (flags & FORCE_FLAGS) != VersionUpdateFlags.Default;
			if (!bForced && !OptionsHelper.CheckForAllUpdatesOnLoad && (flags & VersionUpdateFlags.VersionCompatibility) == VersionUpdateFlags.Default)
				return false;
			IWin32Window frameForm = APEnvironment.Engine.Frame as IWin32Window;
			using (VersionCompatibilityDialog dialog = new VersionCompatibilityDialog())
			{
				if (bForced)
				{
					if (!dialog.Initialize(flags, this))
						return false;
					if ((flags & VersionUpdateFlags.NoAutomaticVersionUpdate) == VersionUpdateFlags.Default)
					{
						dialog.SetAllToNewestVersion(true);
						dialog.SaveControls();
						return true;
					}
				}
				else if (!dialog.Initialize(true, this))
					return false;
				if (frameForm == null)
					return false;
				dialog.ShowDialog(frameForm);
				return true;
			}
		}

		internal void RaiseBeginStage(UpdateEnvironmentStage stage)
		{
			if (BeginStage != null)
				BeginStage(stage);
		}

		internal void RaiseEndStage(UpdateEnvironmentStage stage)
		{
			if (EndStage != null)
				EndStage(stage);
		}
	}
}
