/*
 * Ready is 0, Coming 1 and Going 2, as the default enum numbering gives.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public enum AlarmState
    {
        Ready,
        Coming,
        Going
    }
}
