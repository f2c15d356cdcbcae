// The request of a channel in native memory: written up to the
// channel's communication buffer size, handed to the native client library by its address and
// length (Position), freed when closed.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Allocates its native block at construction and frees it only in Dispose, so every instance
	/// must be disposed to release the block.
	/// </summary>
	internal class NativeHeapOutStream : Stream
	{
		private IntPtr _buffer;
		private readonly int _nCapacity;
		/// <summary>
		/// _nLength is the highest byte reached by Write or set by SetLength; _nPosition is where
		/// the next Write lands.
		/// </summary>
		private int _nLength;
		private int _nPosition;

		internal NativeHeapOutStream(int nCapacity)
		{
			_nCapacity = nCapacity;
			// At least one byte is allocated, so a capacity of 0 still gets a block, while the
			// capacity check refuses every write.
			_buffer = Marshal.AllocHGlobal(Math.Max(1, nCapacity));
		}

		/// <summary>The native memory of the request.</summary>
		internal IntPtr Buffer
		{
			get { return _buffer; }
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return _buffer != IntPtr.Zero; } }
		public override bool CanWrite { get { return _buffer != IntPtr.Zero; } }
		public override long Length { get { return _nLength; } }

		public override long Position
		{
			get { return _nPosition; }
			set { Seek(value, SeekOrigin.Begin); }
		}

		public override void Flush()
		{
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			long lPosition = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? _nPosition + offset : _nLength + offset;
			// Bounded by the capacity, not the length. With capacity 64 and length 10, Seek(20,
			// Begin) is allowed, and the next Write extends the length past bytes 10 to 19, which
			// this stream never wrote.
			if (lPosition < 0 || lPosition > _nCapacity)
				throw new IOException("The position is outside the communication buffer.");
			_nPosition = (int)lPosition;
			return _nPosition;
		}

		public override void SetLength(long value)
		{
			// Shrinks or grows the length within the capacity without moving the position or
			// touching the memory.
			if (value < 0 || value > _nCapacity)
				throw new IOException("The request does not fit the communication buffer.");
			_nLength = (int)value;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (_buffer == IntPtr.Zero)
				throw new ObjectDisposedException(GetType().Name);
			// Checked before copying, so an oversize write changes nothing: position 60 plus 8
			// bytes exceeds 64 and throws.
			if (_nPosition + count > _nCapacity)
				throw new IOException("The request does not fit the communication buffer.");
			Marshal.Copy(buffer, offset, _buffer + _nPosition, count);
			_nPosition += count;
			_nLength = Math.Max(_nLength, _nPosition);
		}

		protected override void Dispose(bool disposing)
		{
			if (_buffer != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_buffer);
				_buffer = IntPtr.Zero;
			}
			base.Dispose(disposing);
		}
	}
}
