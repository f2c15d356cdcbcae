// The reply of a channel in native memory: read from the memory
// the native client library filled, which the stream owns and frees when closed.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Owns the block from construction on: Dispose or the finalizer frees it with
	/// Marshal.FreeHGlobal, so the pointer must come from an allocation that call can free, and
	/// nothing else may free it.
	/// </summary>
	internal class NativeHeapInStream : Stream
	{
		private IntPtr _data;
		private readonly int _nLength;
		private int _nPosition;

		internal NativeHeapInStream(IntPtr data, int nLength)
		{
			_data = data;
			_nLength = nLength;
		}

		/// <summary>
		/// Turns false once Dispose zeroes the pointer, while Length still reports the old size.
		/// </summary>
		public override bool CanRead { get { return _data != IntPtr.Zero; } }
		public override bool CanSeek { get { return _data != IntPtr.Zero; } }
		public override bool CanWrite { get { return false; } }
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
			if (_data == IntPtr.Zero)
				throw new ObjectDisposedException(GetType().Name);
			// Clamps the count to what is left: with length 30, position 20 and count 100, it
			// copies 10 bytes. At the end it returns 0, the usual end-of-stream signal, and a
			// negative count also yields 0.
			int nRead = Math.Max(0, Math.Min(count, _nLength - _nPosition));
			Marshal.Copy(_data + _nPosition, buffer, offset, nRead);
			_nPosition += nRead;
			return nRead;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			// SeekOrigin.End is relative to the length: Seek(-4, End) on 30 bytes gives 26.
			// Positions from 0 to the length inclusive are allowed.
			long lPosition = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? _nPosition + offset : _nLength + offset;
			if (lPosition < 0 || lPosition > _nLength)
				throw new IOException("The position is outside the reply.");
			_nPosition = (int)lPosition;
			return _nPosition;
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			// Zeroing the pointer keeps a second Dispose or the later finalizer from freeing the
			// block twice.
			if (_data != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_data);
				_data = IntPtr.Zero;
			}
			base.Dispose(disposing);
		}

		~NativeHeapInStream()
		{
			Dispose(false);
		}
	}
}
