using CodeBase.DeviceBinding;

namespace Protocols.Verifiers
{
	/// <summary>
	/// A variable that a protocol device reads from the application: the binding that names it,
	/// its access name and the position of the binding's field that holds it.
	/// </summary>
	public class OriginVariable
	{
		public OriginVariable(IDeviceBinding deviceBinding, string accessName, long positionId, short? positionOffset)
		{
			DeviceBinding = deviceBinding;
			AccessName = accessName;
			PositionId = positionId;
			PositionOffset = positionOffset;
		}

		public IDeviceBinding DeviceBinding { get; private set; }

		public string AccessName { get; private set; }

		public long PositionId { get; private set; }

		public short? PositionOffset { get; private set; }
	}
}
