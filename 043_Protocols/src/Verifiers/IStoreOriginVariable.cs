using System.Collections.Generic;

namespace Protocols.Verifiers
{
	/// <summary>
	/// Keeps the origin variable sources and lists their variables.
	/// </summary>
	public interface IStoreOriginVariable
	{
		void AddVerifyOriginVariables(IVerifyOriginVariable originVariables);

		IEnumerable<OriginVariable> GetVariables();
	}
}
