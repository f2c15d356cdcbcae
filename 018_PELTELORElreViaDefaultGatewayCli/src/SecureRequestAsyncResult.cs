// A request sent through the encrypted (TLS) layer of a channel:
// the plain request, the channel request that carries it, and the decrypted reply.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	internal class SecureRequestAsyncResult : AbstractAsyncResult
	{
		internal SecureRequestAsyncResult(object state, AsyncCallback callback, NativeHeapOutStream request, int nCommBufferSize, uint uiSecureRequestID)
			: base(state, callback)
		{
			RequestStream = request;
			SecureRequestID = uiSecureRequestID;
			Buffer = new byte[0];
			Result = ERROR.Pending;
		}

		internal uint SecureRequestID { get; private set; }

		internal NativeHeapOutStream RequestStream { get; private set; }

		/// <summary>The channel request that carries the encrypted request.</summary>
		internal SendRequestAsyncResult InternalRequestAsyncResult { get; set; }

		internal byte[] Buffer { get; private set; }

		internal int Length { get; private set; }

		internal ERROR Result { get; private set; }

		internal void SetResult(int nLength, byte[] buffer, ERROR result, bool bSynchrone)
		{
			lock (this)
			{
				Length = nLength;
				Buffer = buffer;
				Result = result;
				CompletedSynchronously = bSynchrone;
				IsCompleted = true;
				if (RequestStream != null)
				{
					RequestStream.Close();
				}
			}
		}
	}
}
