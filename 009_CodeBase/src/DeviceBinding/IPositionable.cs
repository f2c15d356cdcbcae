/*
 * Contract exposing a long Position and a short PositionOffset.
 */
namespace CodeBase.DeviceBinding
{
    public interface IPositionable
    {
        long Position { get; }
        short PositionOffset { get; }
    }
}
