using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region class MonitoringServiceReader

		// pre V2.0 services
	internal class MonitoringServiceReaderOld : IMonitoringServiceReader
	{
		/// <summary>Constructor</summary>
		/// <param name="getAddressInfo">Delegate to get an 'IAddressInfo' associated with an identification</param>
		/// <param name="bByteSupport">Set if runtime supports 'byte'</param>
		/// <param name="byteOrderTarget">The current byte order of the target</param>
		public MonitoringServiceReaderOld(Func<ushort, IAddressInfo> getAddressInfo, bool bByteSupport, TargetByteOrder byteOrderTarget)
		{
			Debug.Assert(getAddressInfo != null);
			m_errorCode = MonitoringErrorCode.OK;
			m_getAddressInfo = getAddressInfo;
			m_bByteSupport = bByteSupport;
			m_byteOrderTarget = MonH.TargetByteOrderToByteOrder(byteOrderTarget);
		}

		public IEnumerable<MonitoringReadResult> GetValues(IServiceReader reply)
		{
			Debug.Assert(reply != null);
			// A reply of the wrong service is marked unknown, but its tags are still scanned and
			// may overwrite this code.
			if (reply.Header.CommandGroup != (uint)MonitoringServiceGroups.MonitoringCmd 
				|| reply.Header.Command != (uint)MonitoringCommands.ReadValues)
				m_errorCode = MonitoringErrorCode.Unknown;
			foreach (IServiceTagReader str in reply)
			{
				// Any tag other than the data tag sets the overall error, from a 2-byte status
				// value if present, and carries no values.
				if (str.TagId != (ushort)MonitoringDataTags.Error)
				{
					if (str.TagId == (ushort)OnlineStatusTags.Error
						&& str.UnreadContentSize == 2)
						m_errorCode = (MonitoringErrorCode)str.ReadShort();
					else
						m_errorCode = MonitoringErrorCode.Unknown;
					continue;
				}
				m_errorCode = MonitoringErrorCode.OK;
				while (str.UnreadContentSize >= 2)
				{
					ushort usId = (ushort)str.ReadShort();
					// An id of zero ends the value list early.
					if (usId == 0) // end of data ??
						break; 
					// The portability flag bit is masked out before lookup, so the flagged and
					// plain forms of an id find the same variable.
					ushort usIdReal = (ushort)(usId & ~(1<<(MonitoringServiceConstants.PortabilityFlagBit)));
					IAddressInfo addrInfo = m_getAddressInfo(usIdReal);
					// An unknown id stops parsing, because its value size and so the start of the
					// next entry cannot be known.
					if (addrInfo == null) 
						break;
					int iSize = MonH.GetByteSize(addrInfo, m_bByteSupport);
					byte[] value = str.ReadBytes(iSize);
					// A short read at the end of the data is reported as unknown with the bytes
					// that were present.
					if (value.Length != iSize)
					{ yield return new MonitoringReadResult(MonitoringErrorCode.Unknown, usIdReal, value); continue; }
					if (!EvaluateBitAccess(addrInfo, value, m_bByteSupport, m_byteOrderTarget))
					{ yield return new MonitoringReadResult(MonitoringErrorCode.Unknown, usIdReal, value); continue; }
					MonitoringErrorCode eError;
					// With the portability flag set, the first value byte holds the error code
					// instead of data.
					if ((usId & (1 << MonitoringServiceConstants.PortabilityFlagBit)) == 0)
					{
						eError = MonitoringErrorCode.OK;
					}
					else
					{
						eError = (MonitoringErrorCode)value[0];
					}
					yield return new MonitoringReadResult(eError, usIdReal, value);
				}
			}
		}

		public MonitoringErrorCode ErrorCode
		{
			get { return m_errorCode; }
		}

		public int GetResultValueSize(IAddressInfo ai)
		{
			return MonH.GetByteSize(ai, m_bByteSupport);
		}

		/// <summary>Extracts a bit value out of a bit-address (if any)</summary>
		/// <param name="ai">The 'IAddressInfo' which describes the address</param>
		/// <param name="value">The read bytes</param>
		/// <param name="bByteSupport">Bytes are supported by the runtime ?</param>
		/// <param name="boTarget">Byte order of the target</param>
		/// <returns>true if valid bit access</returns>
		/// <remarks>(If a bit address is normalized, then only the bit number and its base variable is given. Bytes are read than. This method sets the 'bool' value as it would come from the runtime)</remarks>
		public static bool EvaluateBitAccess(IAddressInfo ai, byte[] value, bool bByteSupport, ByteOrder boTarget)
		{
			if (ai is IParameterAddressInfo && ( (IParameterAddressInfo)ai ).BitSize == 1)
			{ // parameter of a single bit, not a real bit address
				// Only the offset within a byte counts, e.g. bit offset 11 shifts by 3.
				int iBitOffset = ((IParameterAddressInfo)ai).BitOffset % 8;
				value[0] = (byte)(value[0] >> iBitOffset & 1);
				return true;
			}

			// abs. address / bit or not we cannot check the actual bit size or bit offset: is always availabel only bit 0 can be read from a bit address (rts bug)
			if (ai is IAbsoluteAddressInfo && ( (IAbsoluteAddressInfo)ai ).BitOffset != 255) 
			{
				ConvertAbsoluteBitValue(bByteSupport, (IAbsoluteAddressInfo)ai, value);					
				return true;
			}
			else if (ai is IBitAddressInfo)
			{ 
				return ConvertBitAddressValue(boTarget, (IBitAddressInfo)ai, value); 
			}
			else 
			{ //ai is normal address ->return as is
				return true; 
			}
		}

		private static void ConvertAbsoluteBitValue(bool bByteSupport, IAbsoluteAddressInfo aiAbs, byte[] value)
		{
			if (!bByteSupport)
			{
				Debug.Assert(aiAbs.BitOffset < 16, "Invalid bit offset");
				// With 16-bit access the bit may lie in the second byte, e.g. offset 10 reads bit
				// 2 of value[1]; that byte is then zeroed so only the bit value stays.
				if (aiAbs.BitOffset > 7)
				{
					value[0] = (byte)((value[1] >> (aiAbs.BitOffset - 8)) & 1);
				}
				else
				{
					value[0] = (byte)((value[0] >> aiAbs.BitOffset) & 1);
				}
				value[1] = 0; // clear
			}
			else
			{
				Debug.Assert(aiAbs.BitOffset < 8, "Invalid bit offset");
				value[0] = (byte)((value[0] >> aiAbs.BitOffset) & 1);
			}			
		}

		private static bool ConvertBitAddressValue(ByteOrder bo, IBitAddressInfo aiBit, byte[] value)
		{
			// Big-endian bytes are reversed so the byte offset of the bit counts from the low
			// byte; compound bases are left in order.
			if (bo == ByteOrder.BigEndian && !(aiBit.Base is ICompoAddressInfo))
				Reverse(value);
			int iByteOffsetOfBit = aiBit.BitOffset / 8;
			int iRestofBit = aiBit.BitOffset % 8;
			// A bit past the read bytes is reported invalid instead of indexing out of range.
			if (iByteOffsetOfBit < value.Length)
			{
				value[0] = (byte)((value[iByteOffsetOfBit] >> iRestofBit) & 1);
				return true;
			}
			else
				return false;
		}

		private static void Reverse<T>(T[] ts)
		{
			for (int i = 0, j = ts.Length - 1; i < j; ++i, --j)
			{
				T t = ts[i];
				ts[i] = ts[j];
				ts[j] = t;
			}
		}

		private MonitoringErrorCode m_errorCode;
		private Func<ushort, IAddressInfo> m_getAddressInfo;
		private bool m_bByteSupport; // supports byte access
		private ByteOrder m_byteOrderTarget;
	};

	#endregion
}
