namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>Defines the possible types of updaters to use when switching profiles.</summary>
    public enum ProfileSwitchUpdaterType
    {
        /// <summary>Updates the visualization</summary>
        UpdateVisualization,
        /// <summary>
        /// Updates the libraries.
        /// </summary>
        UpdateLibraries,
    }
}
