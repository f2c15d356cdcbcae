/*
 * Contract exposing a single read-only IsIgnoreProperty flag.
 */
namespace CodeBase.DeviceBinding
{
    public interface IIgnoreProperty
    {
        bool IsIgnoreProperty { get; }
    }
}
