using System.Collections.Generic;

namespace Protocols.Verifiers
{
	/// <summary>
	/// A source of the variables that protocol devices read from the application.
	/// </summary>
	public interface IVerifyOriginVariable
	{
		IEnumerable<OriginVariable> GetOriginVariables();
	}
}
