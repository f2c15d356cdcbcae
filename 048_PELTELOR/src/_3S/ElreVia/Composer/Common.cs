/*
 * Static helpers that query engine state through SystemInstances: whether a handle is the primary
 * project, whether a project has finished loading, whether libraries are still queued, and whether
 * any application is logged in online. EnsureAllProjectsLoaded uses IsProjectLoaded over the
 * engine's project collection and repeats full passes until one pass forces no load.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    internal static class Common
    {
        // watch out: pou pool always has to be second object in project tree
        public const string POU_POOL = "POU Pool";

        // watch out: global module has to be first allocation to global module slot        
        public const int GLOBAL_MODULE_INIT_SLOT = 1234;
        public const int GLOBAL_PERSISTENCE_INIT_SLOT = 1233;

        /// <summary>
        /// A missing primary project yields false, so no handle ever matches.
        /// </summary>
        public static bool IsPrimary(int nProj)
        {
            IProject proj = Common.PrimaryProject();
            return proj != null && nProj == proj.Handle;
        }

        public static IProject PrimaryProject()
        {
            return SystemInstances.Engine.Projects.PrimaryProject;
        }

        public static bool IsProjectLoaded(IProject proj)
        {
            // A null project counts as not loaded; the open status returned by
            // IsLoadProjectFinished is discarded and only its bool result is used.
            if (proj == null) return false;

            IObjectManager om = SystemInstances.ObjectMgr;
            int nOpenStatus;
            return om.IsLoadProjectFinished(proj.Handle, out nOpenStatus);
        }

        public static bool AreLibsLoaded()
        {
            PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9 lmm =
                SystemInstances.LanguageModelMgr as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9;
            // If the language model manager does not implement ILanguageModelManager9, libraries
            // are treated as loaded and the result is true.
            return lmm == null || lmm.PendingLibrariesInLoadQueue == 0;
        }

        public static bool IsOnline()
        {
            PELTELOR.ElreVia.Core.Online.IOnlineManager4 om =
                SystemInstances.OnlineMgr as PELTELOR.ElreVia.Core.Online.IOnlineManager4;            
            // Online means at least one logged-in application; a manager that does not implement
            // IOnlineManager4 counts as offline.
            return om != null && om.GetLoggedInApplications(false).Length != 0;
        }

        public static void EnsureAllProjectsLoaded()
        {
            bool fAgain = true;
            while (fAgain)
            {
                // Each pass starts clean and only a forced load sets the flag again, so the loop
                // ends after the first pass that finds every project loaded.
                fAgain = false;

                // Load not loaded projects
                foreach (IProject proj in SystemInstances.Engine.Projects.Projects)
                {
                    if (!Common.IsProjectLoaded(proj))
                    {
                        OH.OM.FinishLoadProject(proj.Handle);
                        fAgain = true;
                    }
                }
            }
        }        

        public static readonly Guid GUID_VARDECLOBJECT = new Guid("A9ED5B7E-75C5-4651-AF16-D2C27E98CB94");
        public static readonly Guid GUID_DOCUMENTATIONPROPERTY = new Guid("{613C3058-08E8-47fc-A572-4B88D0C9FFC8}");
    }
}
