using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// The header in front of every service request and reply, in wire order. The header length
	/// counts the bytes after the protocol id and the length field, so the content starts at
	/// usHeaderLength + 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct SERVICEHEADER
	{
		public ushort usProtocolId;
		public ushort usHeaderLength;
		public ushort usCmdGroup;
		public ushort usSubCmd;
		public uint uiSessionId;
		public uint uiContentLength;
	}

	/// <summary>
	/// Writes values in the byte order of the target.
	/// </summary>
	internal static class TargetBytes
	{
		internal static byte[] Order(byte[] abyLittleEndian, TargetByteOrder byteOrder)
		{
			if (byteOrder == TargetByteOrder.BigEndian && BitConverter.IsLittleEndian)
				Array.Reverse(abyLittleEndian);
			return abyLittleEndian;
		}
	}

	/// <summary>
	/// A tag whose content is a sequence of subtags. The size is computed from the children each
	/// time, so a child may still grow after it was added.
	/// </summary>
	public class ComplexNodeWriter : IComplexNodeWriter2
	{
		private readonly uint _uiTagId;
		private readonly ComplexNodeWriter _parent;
		private readonly TargetByteOrder _byteOrder;
		private readonly List<IServiceNodeWriter> _children = new List<IServiceNodeWriter>();

		internal ComplexNodeWriter(uint uiTagId, ComplexNodeWriter parent, TargetByteOrder byteOrder)
		{
			_uiTagId = uiTagId;
			_parent = parent;
			_byteOrder = byteOrder;
		}

		public IComplexNodeWriter Parent
		{
			get { return _parent; }
		}

		public TargetByteOrder ByteOrder
		{
			get { return _byteOrder; }
		}

		public int Count
		{
			get { return _children.Count; }
		}

		/// <summary>The bytes of all children.</summary>
		protected int ContentSize
		{
			get
			{
				int nSize = 0;
				foreach (IServiceNodeWriter child in _children)
					nSize += child.Size;
				return nSize;
			}
		}

		public virtual int Size
		{
			get { return CreateHeader().TagSize; }
		}

		/// <summary>The bytes that may still be added below this node.</summary>
		public virtual int AvailableBytes
		{
			get { return _parent == null ? int.MaxValue : _parent.AvailableBytes; }
		}

		public IDataNodeWriter AddDataTag(long lTagId, ContentAlignment alignment)
		{
			DataTagWriter tag = new DataTagWriter((uint)lTagId, this, _byteOrder, alignment);
			_children.Add(tag);
			return tag;
		}

		public IComplexNodeWriter AddComplexTag(long lTagId)
		{
			ComplexNodeWriter tag = new ComplexNodeWriter((uint)lTagId, this, _byteOrder);
			_children.Add(tag);
			return tag;
		}

		public void RemoveAt(int nIndex)
		{
			_children.RemoveAt(nIndex);
		}

		public virtual void WriteTo(BinaryWriter writer)
		{
			CreateHeader().WriteTo(writer);
			WriteChildren(writer);
		}

		protected void WriteChildren(BinaryWriter writer)
		{
			foreach (IServiceNodeWriter child in _children)
				child.WriteTo(writer);
		}

		private TagHeader CreateHeader()
		{
			TagHeader header = new TagHeader(_uiTagId, ContentAlignment.Align40);
			header.ChangeContentSize(ContentSize);
			return header;
		}
	}

	/// <summary>
	/// A service request: the service header, then the tags. The request must fit into the
	/// communication buffer of the channel it is sent on.
	/// </summary>
	public class TaggedServiceWriter : ComplexNodeWriter, ITaggedServiceWriter, ISizeProvider
	{
		private const int HEADER_SIZE = 16;
		private SERVICEHEADER _header;
		private readonly int _nBufferSize;

		public TaggedServiceWriter(int nBufferSize, ushort usProtocolId, TargetByteOrder byteOrder, long lCommandGroup, ushort usCommand, uint uiSessionId)
			: base(0, null, byteOrder)
		{
			_nBufferSize = nBufferSize;
			_header.usProtocolId = usProtocolId;
			_header.usHeaderLength = HEADER_SIZE - 4;
			_header.usCmdGroup = (ushort)lCommandGroup;
			_header.usSubCmd = usCommand;
			_header.uiSessionId = uiSessionId;
		}

		public int ActualHeaderSize
		{
			get { return HEADER_SIZE; }
		}

		public int MaxContentSize
		{
			get { return _nBufferSize - HEADER_SIZE; }
		}

		public override int AvailableBytes
		{
			get { return MaxContentSize - ContentSize; }
		}

		public override int Size
		{
			get { return HEADER_SIZE + ContentSize; }
		}

		public override void WriteTo(BinaryWriter writer)
		{
			TargetByteOrder order = ByteOrder;
			writer.Write(TargetBytes.Order(BitConverter.GetBytes(_header.usProtocolId), order));
			writer.Write(TargetBytes.Order(BitConverter.GetBytes(_header.usHeaderLength), order));
			writer.Write(TargetBytes.Order(BitConverter.GetBytes(_header.usCmdGroup), order));
			writer.Write(TargetBytes.Order(BitConverter.GetBytes(_header.usSubCmd), order));
			writer.Write(TargetBytes.Order(BitConverter.GetBytes(_header.uiSessionId), order));
			writer.Write(TargetBytes.Order(BitConverter.GetBytes((uint)ContentSize), order));
			WriteChildren(writer);
		}
	}

	/// <summary>
	/// A service request without tags: only the service header.
	/// </summary>
	public class CustomServiceWriter : TaggedServiceWriter, ICustomServiceWriter
	{
		public CustomServiceWriter(int nBufferSize, ushort usProtocolId, TargetByteOrder byteOrder, long lCommandGroup, ushort usCommand, uint uiSessionId)
			: base(nBufferSize, usProtocolId, byteOrder, lCommandGroup, usCommand, uiSessionId)
		{
		}
	}

	/// <summary>
	/// A tag with raw content. The parent only bounds the available bytes; the tag is written
	/// where its parent or its creator writes it.
	/// </summary>
	public class DataTagWriter : IDataNodeWriter
	{
		private readonly TagHeader _header;
		private readonly ComplexNodeWriter _parent;
		private readonly TargetByteOrder _byteOrder;
		private readonly MemoryStream _content = new MemoryStream();

		public DataTagWriter(uint uiTagId, ComplexNodeWriter parent, TargetByteOrder byteOrder, ContentAlignment alignment)
		{
			_header = new TagHeader(uiTagId, alignment);
			_parent = parent;
			_byteOrder = byteOrder;
		}

		public IComplexNodeWriter Parent
		{
			get { return _parent; }
		}

		public int Size
		{
			get { return _header.TagSize; }
		}

		public int AvailableBytes
		{
			get { return _parent == null ? int.MaxValue : _header.AvailableContentBytes(_parent.AvailableBytes); }
		}

		public void AlignWithFillByte(byte byFill)
		{
			while (!_header.IsContentAligned)
				Append(new byte[] { byFill });
		}

		public void Write(bool bValue) { Append(new byte[] { bValue ? (byte)1 : (byte)0 }); }

		public void Write(byte byValue) { Append(new byte[] { byValue }); }

		public void Write(sbyte sbyValue) { Append(new byte[] { (byte)sbyValue }); }

		public void Write(short nValue) { AppendOrdered(BitConverter.GetBytes(nValue)); }

		public void Write(ushort usValue) { AppendOrdered(BitConverter.GetBytes(usValue)); }

		public void Write(int nValue) { AppendOrdered(BitConverter.GetBytes(nValue)); }

		public void Write(uint uiValue) { AppendOrdered(BitConverter.GetBytes(uiValue)); }

		public void Write(long lValue) { AppendOrdered(BitConverter.GetBytes(lValue)); }

		public void Write(ulong ulValue) { AppendOrdered(BitConverter.GetBytes(ulValue)); }

		public void Write(float fValue) { AppendOrdered(BitConverter.GetBytes(fValue)); }

		public void Write(double dValue) { AppendOrdered(BitConverter.GetBytes(dValue)); }

		public void Write(byte[] byValues)
		{
			Append((byte[])byValues.Clone());
		}

		public void Write(byte[] byValues, int nOffset, int nCount)
		{
			byte[] abyPart = new byte[nCount];
			Array.Copy(byValues, nOffset, abyPart, 0, nCount);
			Append(abyPart);
		}

		/// <summary>
		/// The string is followed by a terminating zero character of the encoding.
		/// </summary>
		public void Write(string stValue, Encoding encoding)
		{
			Append(encoding.GetBytes((stValue ?? "") + "\0"));
		}

		public void WriteTo(BinaryWriter writer)
		{
			_header.WriteTo(writer);
			writer.Write(_content.GetBuffer(), 0, (int)_content.Length);
		}

		private void AppendOrdered(byte[] abyValue)
		{
			Append(TargetBytes.Order(abyValue, _byteOrder));
		}

		private void Append(byte[] abyValue)
		{
			_content.Write(abyValue, 0, abyValue.Length);
			_header.ChangeContentSize(abyValue.Length);
		}
	}
}
