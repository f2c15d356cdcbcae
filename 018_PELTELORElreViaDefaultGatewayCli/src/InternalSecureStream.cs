// The stream below the TLS layer of a channel: what the TLS layer
// writes is gathered and sent through the channel behind a crypt header, and what it reads comes
// from the channel's reply. During the handshake a read sends the gathered bytes at once and waits
// for the reply; a service's request is sent with CreateEncryptedSendStream and its reply taken in
// with ReadEncryptedResponseStart.
using System;
using System.IO;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	internal class InternalSecureStream : Stream
	{
		private readonly Channel _channel;
		private readonly MemoryStream _written = new MemoryStream();
		private MemoryStream _toRead = new MemoryStream();
		private int _nWrites;

		internal InternalSecureStream(Channel channel)
		{
			_channel = channel;
		}

		/// <summary>The channel request with the TLS records written since the last send.</summary>
		internal Stream CreateEncryptedSendStream(uint uiSecureRequestID)
		{
			NativeHeapOutStream request = (NativeHeapOutStream)_channel.CreateSecureRequestStream();
			CryptHeader header = new CryptHeader();
			header.SecureRequestID = uiSecureRequestID;
			header.TlsBlockCount = _nWrites;
			header.TlsLength = (int)_written.Length;
			header.Write(request);
			_written.WriteTo(request);
			_written.SetLength(0);
			_nWrites = 0;
			return request;
		}

		/// <summary>Takes in the reply of the channel request: its header, and its TLS bytes to be read.</summary>
		internal CryptHeader ReadEncryptedResponseStart(IAsyncResult sendResult)
		{
			Stream reply = _channel.EndInternalSendRequest(sendResult);
			CryptHeader header = CryptHeader.Read(reply);
			_toRead = new MemoryStream();
			reply.CopyTo(_toRead);
			_toRead.Position = 0;
			return header;
		}

		/// <summary>Drops what is left of the last reply.</summary>
		internal void ReadEncryptedResponseFinish()
		{
			_toRead = new MemoryStream();
		}

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		public override void Flush()
		{
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (_toRead.Position == _toRead.Length && _written.Length > 0)
			{
				uint uiRequestID;
				IAsyncResult result = _channel.BeginInternalSendRequest(null, null, CreateEncryptedSendStream(_channel.CurrentSecureRequestID), out uiRequestID);
				ReadEncryptedResponseStart(result);
			}
			return _toRead.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			_written.Write(buffer, offset, count);
			_nWrites++;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
	}
}
