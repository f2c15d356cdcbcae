// Stand-in for the platform's project compare: what a comparison of two projects ignores and shows
// (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IProjectDiffOptions
    {
        bool IgnoreWhitespace { get; set; }

        bool IgnoreComments { get; set; }

        bool IgnoreProperties { get; set; }

        bool CollapseRenames { get; set; }

        bool CompareHidden { get; set; }

        bool CompareTransient { get; set; }

        bool ShowProjectsAreEqualMessage { get; set; }
    }
}
