using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>The EtherCAT notification service: the init commands of the slaves below a master.</summary>
	public interface IETCNotification
	{
		IDictionary<Guid, IList<IECatCmd>> GetAllSlaveInitCommands(IDeviceObject master);
	}
}
