using System;

namespace Protocols.DataLocation
{
	/// <summary>
	/// Updates the data locations of the variables that the registered device binding types map.
	/// </summary>
	public interface IDataLocationUpdate
	{
		void AddDeviceBindingType(Type deviceBindingType);
	}
}
