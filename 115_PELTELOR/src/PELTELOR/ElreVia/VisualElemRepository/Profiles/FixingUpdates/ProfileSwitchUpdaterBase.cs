// Part 115's own class, missing from the first commit: the common part of the one-time updaters
// that a profile switch runs over the visualizations of a project. The element-specific fixes of
// the updaters derived from it are not written: they find nothing to update (see README).
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal abstract class ProfileSwitchUpdaterBase : IOneTimeProfileSwitchUpdater
    {
        protected VisualizationProfile OldProfile { get; private set; }

        protected VisualizationProfile NewProfile { get; private set; }

        protected int ProjectHandle { get; private set; }

        public virtual void StartCheckForUpdate(int projectHandle)
        {
            ProjectHandle = projectHandle;
        }

        public virtual void EndCheckForUpdate()
        {
            ProjectHandle = -1;
        }

        public virtual bool IsToUpdate(IVisualObject vo)
        {
            return false;
        }

        public virtual void Update(IVisualObject vo)
        {
        }

        public abstract int Ordinal { get; }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            OldProfile = oldProfile;
            NewProfile = newProfile;
        }
    }
}
