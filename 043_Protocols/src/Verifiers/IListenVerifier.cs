using System.Collections.Generic;

namespace Protocols.Verifiers
{
	/// <summary>
	/// A device binding that listens on ports, checked for ports used twice below one Ethernet
	/// connector.
	/// </summary>
	public interface IListenVerifier
	{
		IEnumerable<ListenDescription> GetListenPorts();
	}
}
