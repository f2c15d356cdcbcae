using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Async result for gateway calls.
	/// </summary>
#if WITH_COM
	[CLSCompliant(false)]
#endif
	internal class OpenChannelAsyncResult : AbstractAsyncResult
	{
		/// <summary>
		/// ERROR_NO_ERROR or error code
		/// </summary>
		private ERROR _result;

		///<summary>Handle of opened channel</summary>
		private UInt32 _hChannel;

		///<summary>Maximal size of request or reply buffer</summary>
		private UInt32 _dwCommBufferSize;

		///<summary>Byte order of the communication partner</summary>
		private Byte _byTargetByteOrder;


		/// <summary>
		/// Constructor
		/// </summary>
		internal OpenChannelAsyncResult(object state, AsyncCallback callback)
			: base(state, callback)
		{
		}

		/// <summary>
		/// Set the result and the completed state
		/// </summary>
		/// <param name="result"></param>
		internal void SetResult(ERROR result, bool bSynchrone)
		{
			lock (this)
			{
				IsCompleted = true;
				CompletedSynchronously = bSynchrone;
				_result = result;
			}
		}

		///<summary>Set opening results.</summary>
		///<param name="result">Result of the network driver call</param>
		///<param name="hChannel">Handle of the opened channel</param>
		///<param name="dwCommBufferSize">Size of the local internal communcation buffer</param>
		///<param name="byTargetByteOrder">Byte order on the target</param>
		///<param name="bSynchrone">synchronous call</param>
		internal void SetResult(ERROR result,
			UInt32 hChannel,
			UInt32 dwCommBufferSize,
			Byte byTargetByteOrder, bool bSynchrone)
		{
			lock (this)
			{
				_hChannel = hChannel;
				_dwCommBufferSize = dwCommBufferSize;
				_byTargetByteOrder = byTargetByteOrder;
				SetResult(result, bSynchrone);
			}
		}


		/// <summary>
		/// Gets the channel handle of GwOpenChannel.
		/// </summary>
		internal UInt32 ChannelHandle
		{
			get { return _hChannel; }
		}

		/// <summary>
		/// Gets the CommBufferSize of GwOpenChannel.
		/// </summary>
		internal UInt32 CommBufferSize
		{
			get { return _dwCommBufferSize; }
		}

		/// <summary>
		/// Gets the target byte order of GwOpenChannel.
		/// </summary>
		internal Byte TargetByteOrder
		{
			get { return _byTargetByteOrder; }
		}


		/// <summary>
		/// Gets the Result of the asynchronous open operation.
		/// </summary>
		internal ERROR Result
		{
			get { return _result; }
		}
	}
}
