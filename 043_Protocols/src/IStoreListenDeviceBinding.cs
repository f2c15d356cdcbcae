using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Protocols
{
	/// <summary>
	/// Registry of the device binding types that listen on a port, consulted by the port checks.
	/// </summary>
	public interface IStoreListenDeviceBinding
	{
		void Add(Type deviceBindingType);
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Does more work than a property should.")]
		IEnumerable<Type> GetTypes();
	}
}
