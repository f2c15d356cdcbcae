// Stand-in for the drive maker's Evsatro.Devices library: the project's redundancy as its
// configurations give it, read here from the CPUs that the project's target names.
namespace Evsatro.Devices.Configurations.Helpers
{
    using CodeBase.Enuns;

    public static class RedundancyHelper
    {
        /// <summary>
        /// Simplex without a redundant pair of CPUs (no primary CPU set, or no CPU beside it);
        /// Duplex with a primary and a secondary CPU.
        /// </summary>
        public static RedundancyInfoEnum GetRedundancyInfo(int projectHandle)
        {
            return CodeBase.Helper.RedundancyHelper.GetSecondaryCpuDeviceObject(projectHandle) == null
                ? RedundancyInfoEnum.Simplex
                : RedundancyInfoEnum.Duplex;
        }
    }
}
