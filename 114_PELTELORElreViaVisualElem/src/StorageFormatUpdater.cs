/*
 * Compares a project's storage profile with the format version an object type needs. The profile's
 * version constraint for the plugin decides the result: a newest-version constraint needs no
 * action, and an exact version lower than the required one needs an upgrade. The two methods
 * default in opposite directions when the profile can't be read.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    internal static class StorageFormatUpdater
    {
        /// <summary>
        /// Returns true unless the upgrade with user interaction returns false. A missing object
        /// manager interface, a missing profile, a newest constraint, an exact version that is high
        /// enough, or any other constraint type all leave the result true.
        /// </summary>
        internal static bool UpdateStorageFormatIfNecessary(int iProjectHandle, Guid owningObjectGuid, Guid owningObjectPluginGuid, Version requiredStorageVersion)
        {
            bool bMigrationScheduled = true;

            IObjectManager14 om = APEnvironment.ObjectMgr as IObjectManager14;
            if (om != null)
            {
                string stCompleteId;
                Profile profile;
                if (om.GetProfile(iProjectHandle, out profile, out stCompleteId))
                {
                    VersionConstraint vcs = profile.GetVersionConstraint(owningObjectPluginGuid);
                    
                    if (vcs is NewestVersionConstraint)
                    {
                        //migration automatically operated in the background, nothing to do here
                    }
                    else if (vcs is ExactVersionConstraint)
                    {
                        ExactVersionConstraint evcs = vcs as ExactVersionConstraint;
                        if (evcs.Version < requiredStorageVersion)                       
                        {
                            bMigrationScheduled = om.UpgradeStorageProfileWithUserInteraction(iProjectHandle, owningObjectGuid);
                        }
                    }
                }
            }
            
            return bMigrationScheduled;
        }

        /// <summary>
        /// Returns false unless the constraint is newest-version or an exact version at least as
        /// high as the required one; a missing profile or any other constraint type counts as
        /// outdated.
        /// </summary>
        internal static bool IsStorageFormatUpToDate(int iProjectHandle, Guid owningObjectPluginGuid, Version requiredStorageVersion)
        {
            bool bUpToDate = false;

            IObjectManager14 om = APEnvironment.ObjectMgr as IObjectManager14;
            if (om != null)
            {
                string stCompleteId;
                Profile profile;
                if (om.GetProfile(iProjectHandle, out profile, out stCompleteId))
                {
                    VersionConstraint vcs = profile.GetVersionConstraint(owningObjectPluginGuid);

                    if (vcs is NewestVersionConstraint)
                    {
                        bUpToDate = true;
                    }
                    else
                    {
                        ExactVersionConstraint evcs = vcs as ExactVersionConstraint;
                        if (evcs != null)
                        {
                            bUpToDate = evcs.Version >= requiredStorageVersion;
                        }
                    }
                }
            }

            return bUpToDate;
        }

    }
}
