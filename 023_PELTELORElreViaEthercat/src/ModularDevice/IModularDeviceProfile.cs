using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.EthercatModularDevice;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
	/// <summary>The process data and service data that a modular device profile lays out for a device.</summary>
	public interface IModularDeviceProfile
	{
		List<IPDO> PDOList { get; }

		List<ISDO> SDOList { get; }
	}
}
