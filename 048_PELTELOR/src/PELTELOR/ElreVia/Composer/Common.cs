/*
 * Static helpers that read engine state through the SystemInstances singletons: whether a handle
 * belongs to the primary project, whether a project or the library load queue has finished
 * loading, and whether any application is logged in online. EnsureAllProjectsLoaded builds on
 * IsProjectLoaded and forces every project through FinishLoadProject.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Composer
{

	internal static class Common
	{
		public static readonly Guid GUID_VARDECLOBJECT = new Guid("A9ED5B7E-75C5-4651-AF16-D2C27E98CB94");

		public static readonly Guid GUID_DOCUMENTATIONPROPERTY = new Guid("{613C3058-08E8-47fc-A572-4B88D0C9FFC8}");

		public const string POU_POOL = "POU Pool";

		public const int GLOBAL_MODULE_INIT_SLOT = 1234;
		public const int GLOBAL_PERSISTENCE_INIT_SLOT = 1233;


		/// <summary>
		/// Is the project that will now be created the primary proj, i.e. nProj the handle
		/// of the primary project
		/// </summary>
		public static bool IsPrimary (int nProj) {
			// If there is no primary project (null), the result is false for every handle.
			IProject primaryProj = PrimaryProject();
			return primaryProj != null && nProj == primaryProj.Handle;
		}

		public static IProject PrimaryProject () {
			return SystemInstances.Engine.Projects.PrimaryProject;
		}

		public static bool IsProjectLoaded (IProject proj) {
			if (proj == null) return false;
			IObjectManager om = SystemInstances.ObjectMgr;
			int count;
			// Only the boolean result is used; the count returned through the out parameter is
			// discarded.
			return om.IsLoadProjectFinished (proj.Handle, out count);
		}

		public static bool AreLibsLoaded () {
			var lgm9 = SystemInstances.LanguageModelMgr as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9;
			// A language model manager without the ILanguageModelManager9 interface is treated as
			// having no pending libraries, so callers never wait on it.
			if (lgm9 == null)
				return true;

			return lgm9.PendingLibrariesInLoadQueue == 0;
		}

		public static bool IsOnline () {
			var olm4 = SystemInstances.OnlineMgr as IOnlineManager4;
			// Without IOnlineManager4 the system is always reported as offline.
			if (olm4 == null)
				return false;

			return olm4.GetLoggedInApplications(false).Length != 0;
		}

		public static void EnsureAllProjectsLoaded () {
			bool bRepeat = true;
			// The loop ends only after one full pass over the project list, re-read on each pass,
			// finds every project loaded.
			while (bRepeat) {
				bRepeat = false;
				foreach (IProject iProj in SystemInstances.Engine.Projects.Projects) {
					if (!IsProjectLoaded (iProj)) {
						OH.OM.FinishLoadProject (iProj.Handle);
						bRepeat = true;
					}
				}
			}
		}

	}

}
