/*
 * Picks the first (0) or second (1) trace bin buffer section for GetTraceBinBytesFromDrive.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [TypeGuid("{09AF9ECF-5A24-48BD-91C2-99BA110660FC}")]
    public enum TraceBinBufferSection
        : int
    {
        FirstSection = 0,
        SecondSection = 1
    }
}
