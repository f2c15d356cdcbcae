/*
 * Contract for an updater that brings alarm storage to its TargetVersion.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    internal interface IAlarmStorageUpdater
    {
        void PerformUpdate();
        
        EAlarmStorageVersions TargetVersion { get; }
    }
}
