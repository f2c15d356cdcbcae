/*
 * Contract exposing a readable and writable integer Index.
 */
namespace CodeBase.DeviceBinding
{
    public interface IDeviceIndexed
    {
        int Index { get; set; }
    }
}
