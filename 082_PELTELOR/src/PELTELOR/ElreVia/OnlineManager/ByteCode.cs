using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Collects the monitoring byte code for one expression in the byte order of the target.
	/// </summary>
	internal class ByteCmdCreator
	{
		private readonly List<byte> _byteCode = new List<byte>();
		private readonly ByteOrder _byteOrder;

		internal ByteCmdCreator(int nAccessBits, int nPointerSizeBytes, Version runtimeIdentification, ByteOrder byteOrder, bool bNewVFTable)
		{
			AccessBits = nAccessBits;
			PointerSizeBytes = nPointerSizeBytes;
			_byteOrder = byteOrder;
		}

		/// <summary>The width of the smallest memory access of the target: 8 or 16 bits.</summary>
		internal int AccessBits { get; private set; }

		internal int PointerSizeBytes { get; private set; }

		internal IList<byte> ByteCode
		{
			get { return _byteCode; }
		}

		internal void Add(byte byValue)
		{
			_byteCode.Add(byValue);
		}

		internal void Add(ushort usValue)
		{
			AddOrdered(BitConverter.GetBytes(usValue));
		}

		internal void Add(int nValue)
		{
			AddOrdered(BitConverter.GetBytes(nValue));
		}

		private void AddOrdered(byte[] abyValue)
		{
			if (_byteOrder == ByteOrder.BigEndian)
				Array.Reverse(abyValue);
			_byteCode.AddRange(abyValue);
		}
	}

	/// <summary>
	/// The monitoring byte code: what the device executes to read, write or force the value at an
	/// address. An instruction is the operation, the area (2 bytes), the offset (4 bytes) and then
	/// the size in bytes (4 bytes) or, for a bit address, the bit (1 byte). Only absolute
	/// addresses and bits of them are translated.
	/// </summary>
	internal static class ByteCode
	{
		internal const byte OP_READ = 0x01;
		internal const byte OP_READ_BIT = 0x02;
		internal const byte OP_WRITE = 0x11;
		internal const byte OP_WRITE_BIT = 0x12;
		internal const byte OP_FORCE = 0x21;
		internal const byte OP_FORCE_BIT = 0x22;

		internal static bool CreateReadByteCode(ByteCmdCreator creator, IAddressInfo ai, out string stErrorMsg)
		{
			return CreateAccess(creator, ai, OP_READ, OP_READ_BIT, out stErrorMsg);
		}

		internal static bool CreateWriteByteCode(ByteCmdCreator creator, IAddressInfo ai, out string stErrorMsg)
		{
			return CreateAccess(creator, ai, OP_WRITE, OP_WRITE_BIT, out stErrorMsg);
		}

		internal static bool CreateForceByteCode(ByteCmdCreator creator, IAddressInfo ai, out string stErrorMsg)
		{
			return CreateAccess(creator, ai, OP_FORCE, OP_FORCE_BIT, out stErrorMsg);
		}

		/// <summary>
		/// Breakpoint conditions are expressions of the language, which only the code generator
		/// translates; here they are refused with an error.
		/// </summary>
		internal static byte[] CreateConditionByteCode(MonH.TargetProps props, Guid applicationGuid, IStatement condition, IScope scope, IExpressionTypifier6 typifier, out string stError)
		{
			stError = Strings.BreakpointConditionTooComplex;
			return null;
		}

		/// <summary>
		/// Code to execute at a breakpoint is refused like a condition.
		/// </summary>
		internal static byte[] CreateAnyByteCode(MonH.TargetProps props, Guid applicationGuid, IStatement code, IScope scope, IExpressionTypifier6 typifier, out string stError)
		{
			stError = Strings.BreakpointCodeTooComplex;
			return null;
		}

		private static bool CreateAccess(ByteCmdCreator creator, IAddressInfo ai, byte byOperation, byte byBitOperation, out string stErrorMsg)
		{
			stErrorMsg = string.Empty;
			IBitAddressInfo bit = ai as IBitAddressInfo;
			IAbsoluteAddressInfo absolute = (bit != null ? bit.Base : ai) as IAbsoluteAddressInfo;
			if (absolute == null)
			{
				stErrorMsg = Strings.Monitoring_InvalidExpression;
				return false;
			}
			creator.Add(bit != null ? byBitOperation : byOperation);
			creator.Add((ushort)absolute.Area);
			creator.Add(absolute.Offset);
			if (bit != null)
				creator.Add((byte)bit.BitOffset);
			else
				creator.Add(absolute.Size);
			return true;
		}
	}
}
