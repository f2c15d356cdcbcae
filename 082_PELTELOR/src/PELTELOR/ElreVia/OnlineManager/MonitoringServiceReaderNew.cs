using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// R2.3: neuer ReadExpressionList- Service
    /// </summary>
    internal class MonitoringServiceReaderNew : IMonitoringServiceReader
    {
        /// <summary>
        /// Decodes replies to the read expression list service into one result per variable; the
        /// global error code is kept separately in ErrorCode.
        /// </summary>
        public MonitoringServiceReaderNew(Func<ushort, IAddressInfo> getAddressInfo, Version vRuntimIdentification, bool bByteSupport)
        {
            Debug.Assert(getAddressInfo != null);

            m_errorCode = MonitoringErrorCode.OK;
            m_getAddressInfo = getAddressInfo;
            m_bByteSupport = bByteSupport;
            m_vRTI = vRuntimIdentification;
            bUseReadExpListV2 = (m_vRTI >= new Version(3,5,12,0));
        }

        public IEnumerable<MonitoringReadResult> GetValues(IServiceReader reply)
        {
            Debug.Assert(reply != null);
            // Reset per reply so an error from an earlier reply does not leak into this one.
            m_errorCode = MonitoringErrorCode.OK;
            // Only command group 155, command 1 is expected; any other header marks the reply
            // unknown but the tags are still read.
            if (reply.Header.CommandGroup != 155 || reply.Header.Command != 1)
                m_errorCode = MonitoringErrorCode.Unknown;
            foreach (IServiceTagReader tag in reply)
            {
                switch (tag.TagId)
                {
                    case (int)MonitoringTags.Error:      //global error
                        // Fewer than four bytes cannot hold the error code, so the error is set to
                        // unknown instead of reading past the tag.
                        if (tag.UnreadContentSize >= 4)
                            m_errorCode = (MonitoringErrorCode)tag.ReadInt();
                        else
                            m_errorCode = MonitoringErrorCode.Unknown;
                        break;
                    case (int)MonitoringTags.VariableResult: //we are interested in the variable results
                        // A result needs at least a two-byte id plus content, so two or fewer
                        // remaining bytes end the tag.
                        while (tag.UnreadContentSize > 2)
                        {
                            ushort usVarIdRaw = (ushort)tag.ReadShort();
                            // Id zero is never a valid variable id; it means the reader is
                            // misaligned, so the rest of this tag is dropped.
                            if(usVarIdRaw == 0)
                                break;//wrong content alignment in tag
                            yield return ReadValueOrError(usVarIdRaw, tag);
                        }//end while
                        break;
                    // Unknown tags are skipped, yet they mark the whole reply as unknown.
                    default:
                        m_errorCode = MonitoringErrorCode.Unknown;
                        break;
                }//end switch tag.TagId
            }//end foreach
        }//end function GetValues

        /// <summary>
        /// returns the size necessary for a result of a variable
        /// </summary>
        public int GetResultValueSize(IAddressInfo ai)
        {
            return MonitoringServiceWriterNew.GetAddressInfoByteSize(ai, m_bByteSupport);
        }

        /// <summary>
        /// diassemble ok or error info of read expression list service
        /// </summary>
        /// <param name="usVarIdRaw">variable id</param>
        /// <param name="tag">read stream</param>
        /// <returns>monitoring result</returns>
        private MonitoringReadResult ReadValueOrError(ushort usVarIdRaw, IServiceTagReader tag)
        {
            if (tag.UnreadContentSize < 1)
            {
                return new MonitoringReadResult(MonitoringErrorCode.Unknown);
            }
            // The low 14 bits hold the variable id; a set bit above them, for example 0x4005,
            // flags a device error for id 5.
            ushort usId = (ushort)(usVarIdRaw & 0x3FFF);
            if (usVarIdRaw <= 0x3FFF)  //read result or read Error
            {
                //we need the IAddressInfo for result
                IAddressInfo ai = m_getAddressInfo(usId);
                // Without an address info the value length cannot be known, so the id is reported
                // as an unknown error.
                if (ai == null)
                {
                    return new MonitoringReadResult(MonitoringErrorCode.Unknown, usId);
                }
                //read data from stream
                int nResLen = bUseReadExpListV2 ? tag.ReadInt() : MonitoringServiceWriterNew.GetAddressInfoByteSize(ai, m_bByteSupport);
                byte[] arrbData = tag.ReadBytes(nResLen);
                // A byte count other than requested counts as a malformed result, but the data is still
                // passed on.
                if (arrbData.Length != nResLen)
                {
                    return new MonitoringReadResult(MonitoringErrorCode.Unknown, usId, arrbData);
                }

                return new MonitoringReadResult(MonitoringErrorCode.OK, usId, arrbData);
            }
            else //read error on device
            {
                // The device error code takes four bytes; a shorter remainder gives an unknown
                // error.
                if (tag.UnreadContentSize >= 4)
                    return new MonitoringReadResult((MonitoringErrorCode)tag.ReadUInt(), usId);
                return new MonitoringReadResult(MonitoringErrorCode.Unknown, usId);
            }
        }

        public MonitoringErrorCode ErrorCode { get { return m_errorCode; } }

        private MonitoringErrorCode m_errorCode;
        private readonly Func<ushort, IAddressInfo> m_getAddressInfo;
        private readonly bool m_bByteSupport;
        private readonly Version m_vRTI;
        private readonly bool bUseReadExpListV2;
    }
}
