using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    /// <summary>
    /// StartCheckForUpdate and EndCheckForUpdate bracket the IsToUpdate and Update calls for a
    /// single project.
    /// </summary>
    internal interface IOneTimeProfileSwitchUpdater
    {
        void StartCheckForUpdate(int projectHandle);
        void EndCheckForUpdate();

        void Update(IVisualObject vo);
        bool IsToUpdate(IVisualObject vo);

        /// <summary>
        /// Sets the order in which the updaters run.
        /// </summary>
        int Ordinal { get; }

        /// <summary>Sets the new profile to which we want to update the visu</summary>
        void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile);
    }
}
