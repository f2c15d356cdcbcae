/*
 * Declares a store that collects device binding types through Add and returns them from GetTypes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Protocols.Verifiers
{
	public interface IStoreMappingDeviceBinding
	{
		void Add(Type deviceBindingType);
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Does more work than a property should.")]
		IEnumerable<Type> GetTypes();
	}
}
