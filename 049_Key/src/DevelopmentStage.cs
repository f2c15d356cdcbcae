/*
 * Release stages in order; SoftwareVersion reads the stage as the build number divided by 100.
 */
namespace Key
{
    public enum DevelopmentStage
    {
        Alpha = 0,
        Beta = 1,
        ReleaseCandidate = 2,
        PublicRelease = 3
    }
}
