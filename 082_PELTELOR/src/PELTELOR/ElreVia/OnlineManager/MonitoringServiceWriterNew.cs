using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region class NewMonitoringServiceWriter

	/// <summary>Writer for the new monitoring service (for major versions >= 2)</summary>
	internal class MonitoringServiceWriterNew : IMonitoringServiceWriter
	{
		private EMonitoringServiceCmd m_cmd;
		private readonly IOnlineDevice m_onlDev;
		private ITaggedServiceWriter m_sw;

		private readonly bool m_bByteSupport;					// flag: has runtime support for bytes ?
		private readonly int m_iPointerSizeBytes;				// size of a pointer in bytes (0 = not supported)
		private readonly bool m_bNewVFTable;					// true if vftables defined as Type[...] 
		private readonly Version m_vRTI;						// Version of the Runtime Identification of the target
 		private readonly ByteOrder m_byteOrderTarget;			// byte order of the target
		private IDataNodeWriter m_taglist;						// current expression list

		private IComplexNodeWriter2 m_readexp2list;				// temporary data for exptable
		private readonly bool bUseReadExpListV2;				// Use ReadExpList V2 service


		/// <summary>Constructor</summary>
		/// <param name="onlDev">Online device on which the service should be executed. must not be null</param>
		/// <param name="bByteSupport">Set, if the device supports bytes</param>
		/// <param name="iPointerSizeBytes">size of a pointer in bytes in the target</param>
		/// <param name="vRuntimIdentification">Version of the Runtime Identification of the target</param>
		/// <param name="byteOrderTarget">Byteorder of the target (i.e little/big endian) </param>
		/// <param name="bNewVFTable">flag: vftable defined as type[..]</param>
		public MonitoringServiceWriterNew(IOnlineDevice onlDev, bool bByteSupport, int iPointerSizeBytes, Version vRuntimIdentification, TargetByteOrder byteOrderTarget, bool bNewVFTable)
		{
			Debug.Assert(onlDev != null);
			m_onlDev = onlDev;
			m_sw = null;
			m_bByteSupport = bByteSupport;
			m_iPointerSizeBytes = iPointerSizeBytes;
			m_vRTI = vRuntimIdentification;
 			m_byteOrderTarget = MonH.TargetByteOrderToByteOrder(byteOrderTarget);
			m_taglist = null;
			m_bNewVFTable = bNewVFTable;
			bUseReadExpListV2 = m_vRTI >= new Version(3, 5, 12, 0);
		}

		public void CreateService(EMonitoringServiceCmd cmd)
		{
			m_cmd = cmd;
			m_sw = m_onlDev.CreateService((uint)MonitoringServiceGroups.Monitoring2, (int)TranslateCmd(cmd));
		}

		private static Monitoring2Commands TranslateCmd(EMonitoringServiceCmd cmd)
		{
			switch (cmd)
			{
				case EMonitoringServiceCmd.ERead: return Monitoring2Commands.Read;
				case EMonitoringServiceCmd.EWrite: return Monitoring2Commands.Write;
				case EMonitoringServiceCmd.EForce: return Monitoring2Commands.Force;
				default: Debug.Fail("Internal error"); return Monitoring2Commands.Read;
			}
		}

		public void WriteAppHeader(int iSessionId, Guid gdDataId)
		{
			IDataNodeWriter sw = m_sw.AddDataTag((ushort)Monitoring2Tags.RequestContext, ContentAlignment.Align40);
			sw.Write((uint)iSessionId);
			sw.Write(gdDataId.ToByteArray());
		}

		public void BeginExpressions()
		{
			switch (m_cmd)
			{
				case EMonitoringServiceCmd.ERead:
					// In V2 mode m_taglist stays null, so EndExpressions adds no fill bytes for
					// read requests.
					if (bUseReadExpListV2)
						m_readexp2list = m_sw.AddComplexTag((ushort)Monitoring2Tags.ReadExpressionList2) as IComplexNodeWriter2;
					else
						m_taglist = m_sw.AddDataTag((ushort)Monitoring2Tags.ReadExpressionList, ContentAlignment.Align40);
					break;
				case EMonitoringServiceCmd.EWrite:
				case EMonitoringServiceCmd.EForce:
					m_taglist = m_sw.AddDataTag((ushort)Monitoring2Tags.ExpressionList, ContentAlignment.Align40);
					break;
			}
		}

		public byte[] CreateReadByteCode(IAddressInfo ai, out string stErrorMsg)
		{
			// A runtime with byte support gets an 8-bit access unit, otherwise 16 bits.
			ByteCmdCreator creator = new ByteCmdCreator(m_bByteSupport ? 8 : 16, m_iPointerSizeBytes, m_vRTI, m_byteOrderTarget, m_bNewVFTable);
			if (!ByteCode.CreateReadByteCode(creator, ai, out stErrorMsg))
				return null;
			IList<byte> byteCode = creator.ByteCode;
			byte[] ret = new byte[byteCode.Count];
			byteCode.CopyTo(ret, 0);
			return ret;
		}

		public bool AddReadExpression(IAddressInfo ai, TypeClass expResultClass, ushort usVarId, out string stErrorMsg)
		{
			// The id must fit below the size flags, because the old read list packs the size code
			// into the same ushort.
			if (usVarId > Monitoring2Constants.MonitoringID_SizeFlagMask)
				throw new ArgumentException("usVarId");
			ByteCmdCreator creator = new ByteCmdCreator( m_bByteSupport ? 8 : 16, m_iPointerSizeBytes, m_vRTI, m_byteOrderTarget, m_bNewVFTable);
			if (!ByteCode.CreateReadByteCode(creator, ai, out stErrorMsg))
				return false;
			IList<byte> byteCode = creator.ByteCode;
			if (bUseReadExpListV2)
				return AddReadExpressionTagged(ai, expResultClass, usVarId, byteCode);
			else
				return AddReadExpression_RTSLEV35120(ai, usVarId, byteCode);
		}

		public bool AddReadExpressionTagged(IAddressInfo ai, TypeClass expResultClass, ushort usVarId, IList<byte> byteCode)
		{
			// The cast yields null if the child writer lacks the V2 interface; the expression is
			// then rejected rather than written.
			IComplexNodeWriter2 nodeWriter = m_readexp2list.AddComplexTag((ushort)Monitoring2Tags.ReadExpression) as IComplexNodeWriter2;			
			if (nodeWriter == null)				
				return false;
			
			try
			{
				nodeWriter.AddDataTag((ushort)ReadExpInfoTags.ExpId, ContentAlignment.Align42).Write(usVarId);

				IDataNodeWriter wrAddrInfo = nodeWriter.AddDataTag((ushort)ReadExpInfoTags.AddrInfoBytes, ContentAlignment.Align40);
				uint usSizeExpVal = (uint)GetAddressInfoByteSize(ai, m_bByteSupport);
				wrAddrInfo.Write(usSizeExpVal);

				nodeWriter.AddDataTag((ushort)ReadExpInfoTags.ExpValueType, ContentAlignment.Align40).Write((uint)expResultClass);

				nodeWriter.AddDataTag((ushort)ReadExpInfoTags.AddrInfoLength, ContentAlignment.Align42).Write((ushort)byteCode.Count);
				
				IDataNodeWriter wrAddrInfoData = nodeWriter.AddDataTag((ushort)ReadExpInfoTags.AddrInfoData, ContentAlignment.Align40);
				wrAddrInfoData.Write(byteCode.ToArr());
				// Pads the byte code so the next tag starts aligned.
				wrAddrInfoData.AlignWithFillByte(0);				
			}
			catch (EndOfBufferException)
			{
				// Drops the partly written ReadExpression node so the list holds only complete
				// entries before the caller sees the end-of-buffer exception.
				m_readexp2list.RemoveAt(m_readexp2list.Count - 1);
				throw;  /* forward end of buffer exception */
			}
			return true;
		}

		public bool AddReadExpression_RTSLEV35120(IAddressInfo ai, ushort usVarId, IList<byte> byteCode)
		{
			ushort idWithCode = CreateIdWithSize(usVarId, GetAddressInfoByteSize(ai, m_bByteSupport));

			// Ids at or below the size-flag mask carry no size code (size was not 1, 2 or 4), so
			// the byte size must follow as an explicit uint.
			bool bNeedExtraLength = idWithCode <= Monitoring2Constants.MonitoringID_SizeFlagMask;
			// Space check before writing anything: 4 covers the id plus the ushort length, the
			// optional 4 is the explicit size, and 3 leaves room for the fill bytes added in
			// EndExpressions.
			if (4 + byteCode.Count + (bNeedExtraLength ? 4 : 0) + 3
				> m_taglist.AvailableBytes)
				throw new EndOfBufferException("");
			
			m_taglist.Write(idWithCode);
			if (bNeedExtraLength)        //marshal length if no size is coded in the id
				m_taglist.Write((uint)GetAddressInfoByteSize(ai, m_bByteSupport));
			m_taglist.Write((ushort)byteCode.Count);
			m_taglist.Write(byteCode.ToArr());

			return true;
		}

		/// <summary>Return the size of an address info (either a value or a bit address)</summary>
		/// <param name="ai">The address info</param>
		/// <param name="bByteSupport">Flag: bytes are supported by the runtime</param>
		/// <returns>the size in byte</returns>
		/// <remarks>If the address info is a bit address then 1 is returned</remarks>
		public static int GetAddressInfoByteSize(IAddressInfo ai, bool bByteSupport)
		{
			// A bit address is read as a single byte, whatever its base variable.
			if (ai is IBitAddressInfo)
				return 1;
			return MonH.GetByteSize(ai, bByteSupport);
		}


		private bool AddWriteForceAddressInfo(IMonitoringExpression var, bool bForce, out string stErrorMsg)
		{
			// BeginExpressions must run before write or force expressions are added.
			if (m_taglist == null) throw new InvalidOperationException();

			bool bNoForceWrite = !bForce;
			bool bOldForceOnly = bForce && var.PreparedValue == PreparedValues.Unforce;
			bool bOldForceRestore = bForce && var.PreparedValue == PreparedValues.UnforceAndRestore;

			// Only the two unforce modes may go without a prepared raw value; a plain write or
			// force needs one.
			if (!bOldForceOnly && !bOldForceRestore && var.PreparedRawValue == null)
				throw new ArgumentException("Cannot write/force without a prepared value");	

            ByteCmdCreator creator = new ByteCmdCreator(m_bByteSupport ? 8 : 16, m_iPointerSizeBytes, m_vRTI, m_byteOrderTarget, m_bNewVFTable);
			if (bNoForceWrite && !ByteCode.CreateWriteByteCode(creator, var.VarRef.AddressInfo, out stErrorMsg)
				|| bForce && !ByteCode.CreateForceByteCode(creator, var.VarRef.AddressInfo, out stErrorMsg)
				)
				{ /* error message is in byte code creator */ return false; }
			IList<byte> byteCode = creator.ByteCode;
            byte[] value = MonitoringHelper.GetPreparedRawValue(var, bForce);
            // Unforce and unforce-with-restore send a zero-filled value of the address size
            // instead of a prepared value, e.g. 4 zero bytes for a 4-byte variable.
            if (bOldForceOnly || bOldForceRestore)	//keep this for easier toggling between constants
				value = new byte[GetAddressInfoByteSize(var.VarRef.AddressInfo, m_bByteSupport)];

			Debug.Assert(value != null);
			// Space check before writing: 2 for the creation mode, 4 for the value length, the
			// value, 2 for the byte code length, the byte code, and 3 for the closing alignment
			// fill bytes.
			if (2 + 4 + value.Length + 2 + byteCode.Count + 3 > m_taglist.AvailableBytes)
				throw new EndOfBufferException("");

			ushort creationMode;			
			if (bNoForceWrite)
				creationMode = (ushort)Monitoring2EntityCreationMode.Write;
			else if (bOldForceOnly)
				creationMode = (ushort)Monitoring2EntityCreationMode.ForceOld;
			else if (bOldForceRestore)
				creationMode = (ushort)Monitoring2EntityCreationMode.ForceOldRestore;
			else
				creationMode = (ushort)Monitoring2EntityCreationMode.Force;

			m_taglist.Write(creationMode);
			m_taglist.Write((uint)value.Length);
			m_taglist.Write(value);

			m_taglist.Write((ushort)byteCode.Count);
			m_taglist.Write(byteCode.ToArr());

			stErrorMsg = "";
			return true;
		}

		public bool AddWriteExpression(IMonitoringExpression var, out string stErrorMsg)
		{
			return AddWriteForceAddressInfo(var, false, out stErrorMsg);
		}

		public bool AddForceExpression(IMonitoringExpression var, out string stErrorMsg)
		{
			return AddWriteForceAddressInfo(var, true, out stErrorMsg);
		}

		// create a 'varid-with-size'
		private static ushort CreateIdWithSize(ushort usVarId, int iSize)
		{
			Debug.Assert(usVarId <= Monitoring2Constants.MonitoringID_SizeFlagMask
								&& iSize > 0);
			ushort usIdSizeFlags = 0;
			switch (iSize)
			{
				case (1):
					usIdSizeFlags = 1;
					break;
				case (2):
					usIdSizeFlags = 2;
					break;
				case (4):
					usIdSizeFlags = 3;
					break;
				default:
					usIdSizeFlags = 0;
					break;
			}
			// The low bits keep the id and the size code sits above them; a size of 4 gives code
			// 3, while 8 or any other size gives code 0, which the old read list reads as
			// "explicit size follows".
			return (ushort)((usVarId & Monitoring2Constants.MonitoringID_SizeFlagMask) 
							| (usIdSizeFlags << Monitoring2Constants.MonitoringID_BitflagsOffset));
		}

		public void EndExpressions()
		{
			// Pads the list to its alignment and clears it so a later add throws until
			// BeginExpressions runs again.
			if (m_taglist != null)
			   m_taglist.AlignWithFillByte(0);
			m_taglist = null;
		}

		public ITaggedServiceWriter GetServiceWriter()
		{
			return m_sw;
		}

		public bool EmbedFlowExpression(IComplexNodeWriter cnode, IFlowVarRef flowvarref, int iId, bool bWrite)
		{
			ByteCmdCreator creator = new ByteCmdCreator(m_bByteSupport ? 8 : 16, m_iPointerSizeBytes, m_vRTI, m_byteOrderTarget, m_bNewVFTable);
			string stErrorMsg; // not used here

			if ((bWrite && !ByteCode.CreateWriteByteCode(creator, flowvarref.AddressInfo, out stErrorMsg))
				|| (!bWrite && !ByteCode.CreateReadByteCode(creator, flowvarref.AddressInfo, out stErrorMsg)))
				return false;

			IList<byte> byteCode = creator.ByteCode;
			IDataNodeWriter wr_flow = cnode.AddDataTag((ushort)FlowContextTags.BytecodeData, new ContentAlignment(4, 0));
			wr_flow.Write((ushort)byteCode.Count);
			wr_flow.Write(byteCode.ToArr());
			wr_flow.AlignWithFillByte(0);

			return true;
		}

		/// <summary>Create a read byte code for an address info</summary>
		/// <param name="ai">IAddressInfo</param>
		/// <param name="bByteSupport">Flag: Is read/write of a byte supported by the runtime ?</param>
		/// <param name="nPointerSizeBytes">Size of a pointer in byte in the target</param>
		/// <param name="vRuntimIdentification">version of runtime identification in the target</param>
		/// <param name="byteOrderTarget">byte order in the target</param>
		/// <param name="bNewVFTable">flag: vftable defined as type[...]</param>
		/// <param name="stErrorMsg">stErrorMsg (if false)</param>
		/// <returns>a list of bytes (empty if false)</returns>
		public static IList<byte> CreateReadByteCode(IAddressInfo ai, bool bByteSupport, int nPointerSizeBytes, Version vRuntimIdentification, TargetByteOrder byteOrderTarget, bool bNewVFTable, out string stErrorMsg)
		{
            ByteCmdCreator creator = new ByteCmdCreator(bByteSupport ? 8 : 16, nPointerSizeBytes, vRuntimIdentification, MonH.TargetByteOrderToByteOrder(byteOrderTarget), bNewVFTable);
			if (!ByteCode.CreateReadByteCode(creator, ai, out stErrorMsg))
				return new byte[0]; // create empty array as return value
			return creator.ByteCode;
		}


		public MonitoringErrorCode CheckForceReply(IServiceReader reply)
		{
			MonitoringErrorCode eMonitoringError = MonitoringErrorCode.OK;

			// Evaluate Force instance I/O status - force unknown (RTS>=2.30)
			if (reply.Header.CommandGroup == (uint)OnlineCommandGroup.Force && reply.Header.Command == (uint) ForceCommands.CyclicForce)
			{
				foreach (IServiceTagReader forceTag in reply)
				{
					if (forceTag.TagId == (uint) ForceTags.ForceState)
					{
					    // A force-state tag shorter than 4 bytes cannot hold the int code and
					    // counts as unknown; with several such tags the last one wins.
					    if (forceTag.UnreadContentSize < 4)
						    eMonitoringError = MonitoringErrorCode.Unknown;
					    else
							eMonitoringError = (MonitoringErrorCode) forceTag.ReadInt();
					}
				}
			}

			return eMonitoringError;
		}
	};

	#endregion
}
