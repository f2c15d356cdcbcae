using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>The init commands of one slave.</summary>
	public interface IETCNotification2 : IETCNotification
	{
		IList<IECatCmd> GetSlaveInitCommands(IDeviceObject slave);
	}
}
