using System;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Async result for gateway calls.
	/// </summary>
#if WITH_COM
	[CLSCompliant(false)]
#endif
	internal class CloseChannelAsyncResult : AbstractAsyncResult
	{
		/// <summary>
		/// Constructor
		/// </summary>
		internal CloseChannelAsyncResult(object state, AsyncCallback callback)
			: base(state, callback)
		{
		}
	}
}
