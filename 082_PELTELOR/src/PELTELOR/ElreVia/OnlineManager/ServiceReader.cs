/*
 * Parses a binary service reply from a stream: a fixed header, then a tree of tags whose id and
 * length are variable-length integers (MBUIs) carrying 7 bits per byte. ServiceReader reads and
 * checks the header in its constructor, leaves the stream at the content start, and enumerates
 * top-level tags. Each ServiceTagReader reads either data or nested subtags through the root's
 * shared stream position, so only one tag per level can be read at a time, in stream order.
 * Calling MoveNext first calls Finish on the previous tag, which skips whatever it left unread.
 * TagHeader works the other way: it sizes and writes a tag header, padding the length MBUI so
 * content stays aligned.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
namespace PELTELOR.ElreVia.OnlineManager
{
	using System.Text;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Acts as its own top-level enumerator: GetEnumerator returns this, so every caller shares one
	/// cursor and one current tag.
	/// </summary>
	public class ServiceReader : IServiceReader
	{		
		public IServiceTagEnumerator GetEnumerator()
		{
			if (_bDisposed)
				throw new ObjectDisposedException(this.GetType().FullName);
			return this;
		}
		
		/// <summary>
		/// Returns every byte from the current stream position to the end in a single Read call,
		/// and advances the position past them.
		/// </summary>
		public byte[] GetContent()
		{
			if (_bDisposed)
				throw new ObjectDisposedException(this.GetType().FullName);			
			int nLength = (int)(_reply.Length - _reply.Position);
			byte[] btValue = new byte[nLength];
			this._reply.Read(btValue, 0, nLength);
			return btValue;
		}

		public TargetByteOrder ByteOrder
		{
			get { return _byteOrder; }
			set { _byteOrder = value;}
		}

		#region IServiceReader Members

		public IServiceHeader Header
		{
			get
			{
				if (_bDisposed)
					throw new ObjectDisposedException(this.GetType().FullName);
				return _header;
			}
		}

		public void Close()
		{
			((IDisposable) this).Dispose ();
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Closes the stream only once, and only when the reader was not built with
		/// bDoNotCloseBaseStream; the finalizer is suppressed because no other cleanup remains.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	
		#endregion

		#region IServiceTagEnumerator Members

		public IServiceTagReader Current
		{
			get
			{
				if (_currentTag == null)
					throw new InvalidOperationException();				
				return _currentTag;
			}
		}

		/// <summary>
		/// Advancing first skips to the end of the previous tag, so a tag left half read does not
		/// shift the next one; a truncated tag header ends enumeration with false instead of an
		/// exception.
		/// </summary>
		public bool MoveNext()
		{
			try
			{
				if (_currentTag != null)
					_currentTag.Finish ();
				if (Position < _reply.Length)
				{											
					// Top-level tags are bounded by the whole stream length rather than by the
					// header's content length.
					_currentTag = new ServiceTagReader (this, (int) _reply.Length);					
					return true;
				}
				else
					return false;
			}
			catch (EndOfBufferException)
			{
				return false;
			}
		}

		#endregion

		#region internal constructors

		internal ServiceReader (Stream reply, TargetByteOrder byteOrder) : this (reply, byteOrder, false) {}

		/// <summary>
		/// Reads the header fields in wire order, each through the byte-order swapper, then checks
		/// that the declared content fits in the stream and positions the stream at the content.
		/// </summary>
		internal ServiceReader (Stream reply, TargetByteOrder byteOrder, bool bDoNotCloseBaseStream)
		{
			SERVICEHEADER sh = new SERVICEHEADER ();
			int nHeaderSize = Marshal.SizeOf (sh);			
			_byteOrder = byteOrder;
			_reply = reply;
			_swapper = new Swapper (byteOrder == TargetByteOrder.BigEndian);
			_bDoNotCloseBaseStream = bDoNotCloseBaseStream;
			try
			{
				// This exception is also caught below, so callers see InvalidResultPackage in its
				// place.
				if ((int) _reply.Length < nHeaderSize )
					throw new OnlineManagerException (Strings.PackageTooSmall);																
				sh.usProtocolId = this.ReadUInt16 ();
				sh.usHeaderLength = this.ReadUInt16 ();
				sh.usCmdGroup = this.ReadUInt16 ();
				sh.usSubCmd = this.ReadUInt16 ();
				sh.uiSessionId = this.ReadUInt32 ();
				sh.uiContentLength = this.ReadUInt32 ();			
				_header = new ServiceHeader (sh, _byteOrder);
				// Example: header length 16 and content length 100 need at least 120 bytes in the
				// stream.
				if (reply.Length < _header.ContentOffset + _header.ContentLength)
					throw new OnlineManagerException (Strings.InvalidResultPackage);
				this.SkipTo (_header.ContentOffset);
			}
			catch (Exception ex)
			{
				// Every failure, including a short stream, is logged and reported as the same
				// InvalidResultPackage error.
				Debug.WriteLine (ex);
				throw new OnlineManagerException (Strings.InvalidResultPackage);
			}						
		}

		#endregion
		
		#region internal members
		internal bool HasBeenDisposed
		{
			get { return _bDisposed;}
		}
		#endregion

		#region protected methods
		/// <summary>
		/// With bDisposing false, as from the finalizer, the stream is left alone and only the flag
		/// is set.
		/// </summary>
		protected void Dispose (bool bDisposing)
		{
			if (bDisposing && (!this._bDisposed) && !_bDoNotCloseBaseStream)
				_reply.Close ();
			this._bDisposed = true;
		}
		~ServiceReader ()
		{			
			Dispose (false);
		}
		#endregion

		#region private fields

		private bool _bDoNotCloseBaseStream = false;
		private bool _bDisposed = false;
		private TargetByteOrder _byteOrder;
		private Swapper _swapper;
		private ServiceHeader _header;
		private ServiceTagReader _currentTag;
		private Stream _reply;
		#endregion

		#region private members

		#region access to raw data

		internal byte ReadByte ()
		{
			ReadBytesToTemp (1);
			return _byTemp [0];
		}

		/// <summary>
		/// Bytes 0x34, 0x12 give 0x1234 before the swapper is applied.
		/// </summary>
		internal UInt16 ReadUInt16 ()
		{
			ReadBytesToTemp (2);
			UInt16 nTemp = (UInt16) ((UInt32) _byTemp [0] | ((UInt32) _byTemp [1] << 8));
			return _swapper.Swap (nTemp);
		}
		
		internal Int16 ReadInt16 ()
		{
			return (Int16) ReadUInt16 ();
		}

		internal UInt32 ReadUInt32 ()
		{
			ReadBytesToTemp (4);
            UInt32 nTemp = ((UInt32)_byTemp[0] | ((UInt32)_byTemp[1] << 8) | ((UInt32)_byTemp[2] << 16) | ((UInt32)_byTemp[3] << 24));
			return _swapper.Swap (nTemp);
		}
		
		internal Int32 ReadInt32 ()
		{
			return (Int32) ReadUInt32 ();
		}

		internal UInt64 ReadUInt64 ()
		{
			ReadBytesToTemp (8);
			UInt64 nTemp = (UInt64) _byTemp [0] | ((UInt64) _byTemp [1] << 8) | ((UInt64) _byTemp [2] << 16) | ((UInt64) _byTemp [3] << 24) | ((UInt64) _byTemp [4] << 32) | ((UInt64) _byTemp [5] << 40) | ((UInt64) _byTemp [6] << 48) | ((UInt64) _byTemp [7] << 56);
			return _swapper.Swap (nTemp);
		}
		
		internal Int64 ReadInt64 ()
		{
			return (Int64) ReadUInt64 ();
		}

		/// <summary>
		/// Throws if the stream returns fewer bytes than the buffer holds; a single Read call is
		/// made.
		/// </summary>
		internal void ReadBytes (byte[] buffer)
		{
			if (_reply.Read (buffer, 0, buffer.Length) < buffer.Length)
				throw new EndOfBufferException ("Cannot read beyond the end of the buffer");
		}

		/// <summary>
		/// Non-seekable streams can only move forward: the gap is read into a scratch array and
		/// discarded.
		/// </summary>
		internal void SkipTo (int nNewPosition)
		{
			if (_reply.CanSeek)
				_reply.Seek (nNewPosition, SeekOrigin.Begin);
			else
			{
				int nCount = nNewPosition - (int) _reply.Position;
				byte[] btValue = new byte[nCount];
				_reply.Read (btValue, 0, nCount);
			}
		}

		internal int Position
		{
			get { return (int) _reply.Position;}
		}

		#region private fields
		/// <summary>
		/// Eight-byte scratch buffer shared by all the fixed-size reads, so reads must not
		/// interleave.
		/// </summary>
		private readonly byte[] _byTemp = new byte[8];
		private void ReadBytesToTemp (int nCount)
		{			
			if (_reply.Read (_byTemp, 0, nCount) < nCount)
				throw new EndOfBufferException ("Cannot read beyond the end of the tag");			
		}		
		#endregion
		#endregion

		#endregion
	}

	/// <summary>
	/// Wraps the parsed header struct and exposes its fields as ints.
	/// </summary>
	public class ServiceHeader : IServiceHeader
	{
		private SERVICEHEADER _header;
		private Swapper _swapper;

		#region IServiceHeader Members

		public int Command
		{
			get
			{
				return _header.usSubCmd;
			}
		}

		public int DeviceSessionId
		{
			get
			{
				return (int) _header.uiSessionId;
			}
		}

		public int Length
		{
			get
			{
				return _header.usHeaderLength;
			}
		}

		public int ContentLength
		{
			get
			{
				return (int) _header.uiContentLength;
			}
		}

		public long CommandGroup
		{
			get
			{
				return _header.usCmdGroup;
			}
		}

		public int HeaderTag
		{
			get
			{
				return _header.usProtocolId;
			}
		}

		#endregion
		
		#region internal members

		internal ServiceHeader (SERVICEHEADER header, TargetByteOrder byteOrder)
		{
			_header = header;
			_swapper = new Swapper (byteOrder == TargetByteOrder.BigEndian);
		}

		internal int ContentOffset
		{
			get
			{
				// Content starts 4 bytes after the declared header length; a header length of 16
				// puts the content at offset 20.
				return this.Length + 4;
			}
		}

		#endregion		
	}

	/// <summary>
	/// Reads one tag. Data tags expose typed reads limited to the tag's end; complex tags act as
	/// their own enumerator over their child tags, which are bounded by this tag's end.
	/// </summary>
	public class ServiceTagReader : IServiceTagReader
	{
		private uint _uiTagId;		
		private int _nContentLength;
		private int _nEndOfTag;
		private ServiceTagReader _currentTag;
		private ServiceReader _root;

		#region IServiceTagReader Members

		public IServiceTagEnumerator GetEnumerator()
		{
			if (_root.HasBeenDisposed)
				throw new ObjectDisposedException(this.GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of");
			// Only complex tags, those with bit 0x80 of the id set, can be enumerated.
			if (IsDataTag)
				throw new TagTypeException ("Cannot enumerate subtags on a data tag", (int) _uiTagId);
			return this;
		}

		public int TagId
		{
			get
			{
				return (int) _uiTagId;
			}
		}

		public byte[] ReadBytes(int nMaxBytes)
		{
			if (_root.HasBeenDisposed)
				throw new ObjectDisposedException(this.GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of");
			if (!IsDataTag)
				throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
			// Asks for at most the bytes left in the tag; asking for 10 with 4 left returns 4.
			byte[] values = new byte[Math.Min (nMaxBytes, _nEndOfTag - _root.Position)];
			_root.ReadBytes (values);
			return values;
		}

		public byte[] ReadBytes()
		{
			return ReadBytes (_nEndOfTag - _root.Position);
		}

		public bool IsDataTag
		{
			get
			{
				return (_uiTagId & 0x80) == 0;
			}
		}

		public bool EndOfContent
		{
			get
			{
				return _root.Position >= _nEndOfTag;
			}
		}

		public UInt16 ReadUShort()
		{
			if (_root.HasBeenDisposed)
				throw new ObjectDisposedException(this.GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of");
			if (!IsDataTag)
				throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
			// With the tag ending at 50 and the position at 49, a 2-byte read would pass 50 and is
			// refused.
			if (_root.Position + 2 > _nEndOfTag)
				throw new EndOfBufferException ("Cannot read beyond the end of the tag");
			return _root.ReadUInt16();
		}

		public Int16 ReadShort()
		{
			if (_root.HasBeenDisposed)
				throw new ObjectDisposedException(this.GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of");
			if (!IsDataTag)
				throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
			if (_root.Position + 2 > _nEndOfTag)
				throw new EndOfBufferException ("Cannot read beyond the end of the tag");
			return _root.ReadInt16();
		}

		public byte ReadByte()
		{
			if (_root.HasBeenDisposed)
				throw new ObjectDisposedException(this.GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of");
			if (!IsDataTag)
				throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
			if (_root.Position + 1 > _nEndOfTag)
				throw new EndOfBufferException ("Cannot read beyond the end of the tag");
			return _root.ReadByte();
		}

		/// <summary>
		/// Feeds the decoder one byte at a time until the tag ends; the decoder keeps partial
		/// multi-byte sequences between calls, so characters split across bytes still decode.
		/// </summary>
		public string ReadString(Encoding encoding)
		{
			Decoder decoder = encoding.GetDecoder();
			LStringBuilder sb = new LStringBuilder ();
			char[] achChars = new char[1];
			byte[] abyBytes = new byte[1];
			int nCharsDecoded;
			int nCounter = 0;
			while (_root.Position < _nEndOfTag)
			{
				abyBytes [0] = ReadByte ();
				// Sizes the char buffer for what this byte will produce, since a byte that
				// completes a sequence may yield more than one char.
				nCharsDecoded = decoder.GetCharCount (abyBytes, 0, 1);
				if (nCharsDecoded > achChars.Length)
					achChars = new char[nCharsDecoded];
				nCharsDecoded = decoder.GetChars (abyBytes, 0, 1, achChars, 0);
				for (int i=0; i<nCharsDecoded; i++)
				{
					// A zero char drops itself and the rest of this byte's output, but the outer
					// loop keeps reading, so text after a zero is still appended.
					if (achChars [i] == 0)
						break;
					sb.Append(achChars[i]);
				}
				nCounter ++;
			}
			return sb.ToString ();
		}

		public uint ReadUInt()
		{
			if (_root.HasBeenDisposed)
				throw new ObjectDisposedException(this.GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of");
			if (!IsDataTag)
				throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
			if (_root.Position + 4 > _nEndOfTag)
				throw new EndOfBufferException ("Cannot read beyond the end of the tag");
			return _root.ReadUInt32();
		}

		public int ReadInt()
		{
			if (_root.HasBeenDisposed)
				throw new ObjectDisposedException(this.GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of");
			if (!IsDataTag)
				throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
			if (_root.Position + 4 > _nEndOfTag)
				throw new EndOfBufferException ("Cannot read beyond the end of the tag");
			return _root.ReadInt32();
		}

		public long ReadLong()
		{
			if (_root.HasBeenDisposed)
				throw new ObjectDisposedException(this.GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of");
			if (!IsDataTag)
				throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
			if (_root.Position + 8 > _nEndOfTag)
				throw new EndOfBufferException ("Cannot read beyond the end of the tag");
			return _root.ReadInt64();
		}

		public ulong ReadULong()
		{
			if (_root.HasBeenDisposed)
				throw new ObjectDisposedException(this.GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of");
			if (!IsDataTag)
				throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
			if (_root.Position + 8 > _nEndOfTag)
				throw new EndOfBufferException ("Cannot read beyond the end of the tag");
			return _root.ReadUInt64();
		}

		public int UnreadContentSize
		{
			get
			{
				if (!IsDataTag)
					throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
				return _nEndOfTag - _root.Position;
			}
		}

		public int ContentSize
		{
			get
			{
				if (!IsDataTag)
					throw new TagTypeException ("Cannot read from a complex tag", (int) _uiTagId);
				return _nContentLength;
			}
		}

		#endregion

		#region IServiceTagEnumerator Members

		public IServiceTagReader Current
		{
			get
			{
				if (IsDataTag)
					throw new TagTypeException ("Cannot enumerate subtags on a data tag", (int) _uiTagId);
				if (_currentTag == null)
					throw new InvalidOperationException ();				
				return _currentTag;
			}
		}

		/// <summary>
		/// Finishes the previous child so the position sits at its end, then reads the next child
		/// header if bytes remain before this tag's end.
		/// </summary>
		public bool MoveNext()
		{
			if (IsDataTag)
				throw new TagTypeException ("Cannot enumerate subtags on a data tag", (int) _uiTagId);
			if (_currentTag != null)
				_currentTag.Finish ();
			if (_root.Position >= _nEndOfTag)
			{
				_currentTag = null;
				return false;
			}
			_currentTag = new ServiceTagReader (_root, _nEndOfTag);			
			return true;
		}

		#endregion

		#region internal members

		/// <summary>
		/// Reads the id MBUI and the length MBUI, then fixes the tag end; a child that would run
		/// past its parent's end is rejected.
		/// </summary>
		internal ServiceTagReader (ServiceReader root, int nEndPosition)
		{
			_root = root;
			_uiTagId = ReadMbui (nEndPosition);
			_nContentLength = (int) ReadMbui (nEndPosition);
			_nEndOfTag = _root.Position + _nContentLength;
			if (_nEndOfTag > nEndPosition)
				throw new EndOfBufferException (Strings.InvalidResultStructure);
		}

		/// <summary>
		/// Moves the shared position to this tag's end, skipping unread content and nested tags.
		/// </summary>
		internal void Finish ()
		{
			_root.SkipTo (_nEndOfTag);
		}

		#endregion

		#region private members

		#region reading raw data

		/// <summary>
		/// Decodes low 7-bit groups first while the high bit is set: 0x85 0x01 gives 5 | (1
		/// &lt;&lt; 7) = 133; running into nEndPosition before the last byte throws.
		/// </summary>
		protected uint ReadMbui (int nEndPosition)
		{
			byte byValue;
			uint uiResult = 0;
			int nCounter = 0;

			do
			{
				if (_root.Position >= nEndPosition)
					throw new EndOfBufferException (Strings.InvalidResultStructure);
				byValue = _root.ReadByte ();
				uiResult |= (uint) ((byValue & 0x7F) << nCounter);
				nCounter += 7;
			} while ((byValue & 0x80) != 0);

			return uiResult;
		}

		#endregion

		#endregion
	}

	/// <summary>
	/// Header structure for a tag that is about to be written.
	/// Adjustments to the tag's size can be made dynamically.
	/// </summary>	
	internal class TagHeader
	{
		private int _nContentSize;
		private	int _nLengthOfContentSize;
		private	uint _nTagId;
		private	int _nLengthOfTagId;
		private ContentAlignment _align;

		/// <summary>
		/// Chooses a byte count for the content-size MBUI so that id bytes plus size bytes are
		/// congruent to align.Remainder modulo align.Modulus; the extra bytes are padding inside
		/// the MBUI.
		/// </summary>
		internal TagHeader (uint nTagId, ContentAlignment align)
		{
			_nTagId = nTagId;
			_align = align;

			// Calculate the minimum number of bytes required to represent the tag id			
			_nLengthOfTagId = GetLengthAsMbui (nTagId);

			// Pre-calculate the minimum length for the content size, taking alignment into account			
			int nMinContentSizeBytes = _nLengthOfTagId + 1;
			
			// round the size up so it falls at the right offset
			int nRoundBackBy = nMinContentSizeBytes % align.Modulus;
			// Example: a 2-byte id with Modulus 4 and Remainder 0 gives a minimum of 3, remainder
			// 3, so 1 is added and the header becomes 4 bytes with a 2-byte size field.
			if (nRoundBackBy < align.Remainder)
				nMinContentSizeBytes += align.Remainder - nRoundBackBy;
			else if (nRoundBackBy > align.Remainder)
				nMinContentSizeBytes += align.Modulus - (nRoundBackBy - align.Remainder); 
			
			// Whatever the header needs beyond the id bytes goes to the size field.
			_nLengthOfContentSize = nMinContentSizeBytes - _nLengthOfTagId;
		}

		// return value = nDiff (due to changes of LengthOfContentSize => reduced or increased need of bytes)
		internal int ChangeContentSize (int nDiff)
		{
			int nDiffDueToLenghtOfContentChanged = 0;
			_nContentSize += nDiff;			
			// When the new size no longer fits the current size field, the field grows by one
			// Modulus step to keep alignment; when a field one step shorter would do, it shrinks.
			// The return value is the total change in tag size. Example: Modulus 1, a 1-byte
			// field, size 120 plus 10 gives 130 > 127, so the field becomes 2 bytes and 11 is
			// returned.
			if (_nContentSize > s_anLengthBounds [_nLengthOfContentSize])
			{
				_nLengthOfContentSize += _align.Modulus;
				nDiffDueToLenghtOfContentChanged = nDiff + _align.Modulus;

			}
			else if (_nLengthOfContentSize > _align.Modulus && _nContentSize <= s_anLengthBounds [_nLengthOfContentSize - _align.Modulus])
			{
				_nLengthOfContentSize -= _align.Modulus;
				nDiffDueToLenghtOfContentChanged = nDiff - _align.Modulus;
			}
			else
				nDiffDueToLenghtOfContentChanged = nDiff;
			
			return nDiffDueToLenghtOfContentChanged;
		}

		internal bool IsContentAligned
		{
			get
			{
				// With Remainder 0 and Modulus 4, a content size of 12 is aligned and 13 is not.
				return (_nContentSize + _align.Remainder) % _align.Modulus == 0;
			}
		}

		/// <summary>
		/// Returns how many content bytes can be added within nAvailableTagBytes while keeping the
		/// content size aligned and paying for any growth of the size field.
		/// </summary>
		internal int AvailableContentBytes (int nAvailableTagBytes)
		{	
			int nNewContentSize = _nContentSize + nAvailableTagBytes;	
			// Rounds down to alignment: content 8 plus 10 available is 18, cut to 16 with Modulus
			// 4 and Remainder 0.
			nNewContentSize -= (nNewContentSize + _align.Remainder) % _align.Modulus;

			// truncate ContentSize so it is aligned			
			if (nNewContentSize < 0)
			{
				nNewContentSize = 0;
				nAvailableTagBytes = 0;
			}			
			else				
				nAvailableTagBytes = nNewContentSize - _nContentSize;

			// reduce the number of content bytes if we cannot represent it with the "optimal" length in bytes			
			int nBytesOver = nNewContentSize - s_anLengthBounds [_nLengthOfContentSize];
			// Example: Modulus 1, a 1-byte field, content 100 and 50 available gives 150, 23 above
			// 127, so 49 is returned and one byte goes to the longer size field.
			if (nBytesOver <= 0)
				return nAvailableTagBytes;
			else if (nBytesOver < _align.Modulus)
				return nAvailableTagBytes - nBytesOver;
			else
				return nAvailableTagBytes - _align.Modulus;
		}

		internal int TagSize
		{
			get
			{
				// Id bytes, size-field bytes and content bytes together.
				return _nLengthOfContentSize + _nLengthOfTagId + _nContentSize;
			}
		}

		internal int ContentSize
		{
			get
			{
				return _nContentSize;
			}
		}

		/// <summary>
		/// Both MBUIs are written at their padded lengths, which ReadMbui on the reading side
		/// decodes back to the same values.
		/// </summary>
		internal void WriteTo (BinaryWriter writer)
		{
			WriteMbui (_nTagId, _nLengthOfTagId, writer);
			WriteMbui ((uint) _nContentSize, _nLengthOfContentSize, writer);
		}

		#region private fields & methods

		// these are the max values that can be presented by a given number of bytes/MBUI elements
		private static int[] s_anLengthBounds = new int[] {0, 127, 16383, 2097151, 268435455, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue};

		/// <summary>
		/// Counts 7-bit groups, with at least one: 0 and 127 need 1 byte, 128 needs 2.
		/// </summary>
		private int GetLengthAsMbui (uint uiValue)
		{
			int nResult = 0;
			do
			{
				uiValue >>= 7;
				nResult++;
			}while (uiValue > 0);
			return nResult;
		}

		/// <summary>
		/// Writes exactly nLength bytes with the high bit set on all but the last; 5 in 2 bytes
		/// becomes 0x85 0x00.
		/// </summary>
		private void WriteMbui (uint uiValue, int nLength, BinaryWriter writer)
		{
			if (nLength == 0)
				throw new ArgumentException ("Expected value greater then zero", "nLength");
			uint uiTemp = uiValue;

			for (int i=0; i<nLength-1; i++)
			{
				writer.Write ((byte) ((uiTemp & 0x7f) | 0x80));
				uiTemp >>= 7;
			}
			writer.Write ((byte) (uiTemp & 0x7f));
			// The check runs after all bytes are written, so a value too large for nLength leaves
			// its bytes in the writer before the exception.
			if (uiTemp >> 7 != 0)
				throw new ArgumentException (String.Format ("0x{0:X} cannot be written as an MBUI with {1} bytes", uiValue, nLength), "nLength");
		}

		#endregion
	}
}
