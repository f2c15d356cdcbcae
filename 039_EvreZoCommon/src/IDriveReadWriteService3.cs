/*
 * Extends the read/write service contract with two overloads that flash the GKP, one for a given
 * drive and one for an online device, each returning a bool.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace EvreZo.Common
{
    /// <summary>
    /// IDriveReadWriteService3.
    /// </summary>
    [ReleasedInterface]

    public interface IDriveReadWriteService3 : IDriveReadWriteService2
    {
 
        bool FlashDriveGKP(IInverterDrive7 drive);
        bool FlashDriveGKP(IOnlineDevice17 onlineDevice);
    }
}
