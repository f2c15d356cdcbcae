/*
 * Numbers alarm storage versions; the second enum counts incompatible changes.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    internal enum EAlarmStorageVersions
    {
        /// <summary>
        /// Undefined is 0, the default value of an unset field of this enum.
        /// </summary>
        Undefined                           = 0,
        Version1_Initial                    = 1,
        Version2_TblRootPages               = 2,
        Version3_TblLatchVarStrings         = 3,
    }

    internal enum EAlarmStorageVersionsIncompatibleChanges
    {
        Version0_Initial         = 0,
        Version1_PageSize        = 1,
    }
}
