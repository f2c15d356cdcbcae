/*
 * Enumerates redundancy states; NotRedundant is explicitly zero, so an unset value reads as
 * NotRedundant.
 */
namespace CodeBase.Enuns
{
    public enum RedundancyInfoEnum
    {
        NotRedundant = default(int),
        ClusterRedundant,
        CpuRedundant,
        Invalid,
        Simplex,
        Duplex,
        Triplex,
        HasRedundantMasters
    }
}
