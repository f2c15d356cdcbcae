
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>
    /// This enumeration differenciates the usage of a library.
    /// </summary>
    public enum VisuLibraryUsage
    {
        /// <summary>Visualization library is not in use</summary>
        None = 0,
        /// <summary>Main library provides the main visualization element (VisualInstance), the standard elements and its style definition</summary>
        MainElementLibrary,
        /// <summary>This library provides only elements needed by the VCFactory and the style definition.</summary>
        ElementLibrary,
        /// <summary>Additional visualization elements will be imported from this library.</summary>
        AdditionalLibrary,
        /// <summary>Placeholder replacement library contains elements for the visualization render context, needed for place holder replacement. </summary>
        PlaceholderReplacementLibrary,
    }
}
