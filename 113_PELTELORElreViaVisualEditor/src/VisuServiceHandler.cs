/*
 * Wraps the device's tagged online service 4 in client calls. RegisterClient obtains a client id,
 * IsRegistered checks whether the target has finished that registration, GetPaintData exchanges
 * events for paint command bytes, and RemoveClient releases the id. Each call builds a tagged
 * request through the device, executes it synchronously and walks the response tags. GetPaintData
 * can take several round trips: a reply header becomes a GetPaintDataContinuation, which the
 * caller passes back by ref until the collected bytes are returned as an InputCommandBuffer.
 * InvalidationDataHelper builds tag-prefixed payloads for additional event data, and EventQueue
 * buffers events with a forced flag.
 */
using System;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualPaintCommands;

using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Access to the visuservice of the target system (c-coding).
	/// </summary>
	internal class VisuServiceHandler
	{
		/// <summary>target online device.</summary>
		private IOnlineDevice m_onlDevice;

		// for tracing
		private static int iRecvBytes;
		/// <summary>
		/// Static, so these byte and call counters are shared by every handler instance;
		/// RegisterClient restarts them and every later call adds to them.
		/// </summary>
		private static int iSendBytes;
		private static int iCallCount;
        
		/// <summary>
		/// Creates a handler for a specific online device.
		/// </summary>
		/// <param name="dev">online device to access</param>
		public VisuServiceHandler(IOnlineDevice dev)
		{
			// Only checked in debug builds; in release a null device fails at the first service
			// call instead.
			Debug.Assert(dev != null);
			m_onlDevice = dev;
		}

		#region Client handling (register/unregister)

		/// <summary>
		/// Registers the visu client.
		/// Creates a new visu client id for the online application and return it.
		/// 
		/// Online service = visuService (4), serviceId: 1
		/// Parameter: ApplicationName, followed by a 32-bit value
		/// Exit Result: return value
		/// </summary>
		/// <param name="stApplication">application name</param>
		/// <param name="bVisuNotSupported">returns, <code>true</code> if visualization is not supported, <code>false</code> otherwise</param>
		/// <returns>the visu ClientId for this application, or UInt32.MaxValue if none was returned</returns>
		public uint RegisterClient(string stApplication, out bool bVisuNotSupported)
		{
			// Starts as false, so every return path reports visualization as supported, including
			// an empty response, unless the 0xFF7F tag is seen.
			bVisuNotSupported = false;
			ITaggedServiceWriter paintRequest = m_onlDevice.CreateService(4/*visuService*/, 1);
			// All parameters go into data tag 1. The name is written as ASCII and padded with fill
			// byte 0, so the following 32-bit value starts aligned.
			IDataNodeWriter tagVisuInfo = paintRequest.AddDataTag(1, ContentAlignment.Align40);
			tagVisuInfo.Write(stApplication, System.Text.Encoding.ASCII);
			tagVisuInfo.AlignWithFillByte(0);

			tagVisuInfo.Write(0x200000u);

			IServiceReader reader = m_onlDevice.ExecuteService(paintRequest);
			// Assigned rather than added: registration starts a new tracing window, so sent bytes,
			// received bytes and the call count restart here.
			iSendBytes = paintRequest.Size;

			iRecvBytes = reader.Header.ContentLength;
			iCallCount = 0;

			Debug.Assert(reader != null);
			// Only the first response tag is examined. A 0xFF7F tag means no visualization
			// support; any other tag's first uint is the client id. With no tags at all,
			// UInt32.MaxValue is returned and the flag stays false.
			foreach (IServiceTagReader tagParam in reader)
			{
				if(tagParam.TagId == 0xFF7F)
				{
					bVisuNotSupported = true;
					return UInt32.MaxValue;
				}
				
				uint conId = tagParam.ReadUInt();
				return conId;
			}
			return UInt32.MaxValue;
		}




        /// <summary>
        /// Checks whether the registration of a client has been completed.
        /// 
        /// Online service = visuService (4), serviceId: 3
        /// </summary>
        /// <param name="uiExternClientId">parameter tell the client's id (BIG NOTE: Not the IEC id!)</param>
        /// <exception cref="ClientRegistrationNotFinishedException">Registration has not yet been performed by the target.</exception>
        /// <exception cref="ClientRegistrationFailedException">Registration on target was performed, but errors occurred.</exception>
        public void IsRegistered(uint uiExternClientId)
        {
            // Sends the external id in data tag 3; the reply is read as a result code per tag.
            ITaggedServiceWriter request = m_onlDevice.CreateService(4/*visuService*/, 3);
            IDataNodeWriter tagId = request.AddDataTag(3, ContentAlignment.Align40);
            tagId.Write(uiExternClientId);

            IServiceReader response = m_onlDevice.ExecuteService(request);
	        iSendBytes += request.Size;
            iRecvBytes += response.Header.ContentLength;
            iCallCount += 1;

            Debug.Assert(response != null);

            // Succeeded returns and the three known failures throw, while a code outside the enum
            // moves on to the next tag. If no tag matches, the generic error is thrown, so an
            // empty response never counts as registered. NotYetSet has its own exception type,
            // separate from the failure exception.
            foreach (IServiceTagReader tagError in response)
            {
                // Casting through ushort keeps only the low 16 bits; for example 0x00010002 is
                // handled as code 2.
                switch ((GetClientIdResults)(ushort)tagError.ReadUInt())
                {
	                case GetClientIdResults.Succeeded:
	                    return;
                    case GetClientIdResults.NotYetSet:
                        // Do not log this one - this can happen for normal operation!
                        throw new ClientRegistrationNotFinishedException();
                    case GetClientIdResults.InvalidExternId:
                        throw new ClientRegistrationFailedException(Strings.IsRegistered_Error_UnknownExternId);
                    case GetClientIdResults.Failed:
                        throw new ClientRegistrationFailedException(Strings.IsRegistered_Error_InvalidIecId);
                }
            }

            throw new ClientRegistrationFailedException(Strings.Registration_Error_Unknown);
        }

		/// <summary>
		/// Unregisters the visu client id and removes the corresponding visu client object on the target.
		/// 
		/// Online service = visuService (4), serviceId: 2
		/// Parameter: ClientId
		/// Exit Result: none
		/// </summary>
		/// <param name="uiClientId">client id to remove</param>
		public void RemoveClient(uint uiClientId)
		{
			ITaggedServiceWriter paintRequest = m_onlDevice.CreateService(4/*visuService*/, 2);
			IDataNodeWriter tagClientId = paintRequest.AddDataTag(2, ContentAlignment.Align40);
			tagClientId.Write(uiClientId);
			// Pads the id to the tag alignment with zero bytes.
			tagClientId.AlignWithFillByte(0);
			iSendBytes += paintRequest.Size;
			// The reply is used only for tracing: its content length is added to the received
			// counter, and nothing in it is checked.
			iRecvBytes += m_onlDevice.ExecuteService(paintRequest).GetContent().Length;
			iCallCount++;
		}
		#endregion Client handling


		#region Communication (execute service)
		/// <summary>
		/// Requests the paint data for the given event from the target.
		/// 
		/// Online service = visuService (4), serviceId: 4
		/// </summary>
		/// <param name="ed">details of the event to execute</param>
		/// <param name="cont">continuation data; if not null, the request continues a previous transfer</param>
		/// <returns>the received paint commands, or null if the transfer is not yet finished</returns>
		public InputCommandBuffer GetPaintData(EventDescription ed, ref GetPaintDataContinuation cont)
		{
			ITaggedServiceWriter paintRequest = m_onlDevice.CreateService(4/*visuService*/, 4);
			// All parameters go into one complex tag. Its children decide whether this is a new
			// event or a follow-up to an earlier transfer.
			IComplexNodeWriter paintParams = paintRequest.AddComplexTag((uint)GetPaintDataTags.GetPaintData);

			// Building the request
			if (cont != null)
			{
				// On a follow-up only the continuation id is sent, so ed is not used.
				ContinueGetPaintData(paintParams, cont);
			}
			else
			{
				StartGetPaintData(paintParams, ed);
			}
			
			// serialize data and send it in one go
			IServiceReader paintResponse = m_onlDevice.ExecuteService(paintRequest);
			iSendBytes += paintRequest.Size;
			iRecvBytes += paintResponse.Header.ContentLength;
			iCallCount++;

			Debug.Assert(paintResponse != null);

			// bContinuation is set when the reply contains the Continuation tag, which is what
			// turns the collected bytes into the result.
			bool bContinuation = false;
			bool bInvalidate = false;

			// process answer data from server
			foreach (IServiceTagReader pic in paintResponse)
			{
				// Response children reuse the request tag ids with other content. EventDescription
				// carries an error code, AdditionalEventData carries the transfer header,
				// OptionalInvalidRect carries a chunk of command bytes, and Continuation triggers
				// building the result.
				foreach (IServiceTagReader invDat in pic)
				{
					switch ((GetPaintDataTags)invDat.TagId)
					{
						case GetPaintDataTags.EventDescription:
							uint uiErrorCode = invDat.ReadUInt();
							bInvalidate = true;
							// HandleGetPaintDataError always throws, so an error tag ends the call
							// with an exception.
							HandleGetPaintDataError(uiErrorCode);
							break;
						case GetPaintDataTags.AdditionalEventData:
							uint dwByteOrder = invDat.ReadUInt();
							uint dwCommandCount = invDat.ReadUInt();
							uint dwDataSize = invDat.ReadUInt();
							uint dwContinuationId = invDat.ReadUInt();
							// A header replaces cont with a fresh buffer of dwDataSize bytes, and
							// byte order 0 is stored as Intel order. The new object reaches the
							// caller through ref, which is how the next call continues the same
							// transfer.
							cont = new GetPaintDataContinuation(dwContinuationId, dwDataSize, dwCommandCount, dwByteOrder == 0);
							break;
						case GetPaintDataTags.Continuation:
							bContinuation = true;
							break;
						case GetPaintDataTags.OptionalInvalidRect:
							Debug.Assert(cont != null);
							// Asks for exactly the bytes still missing and appends them. For
							// example, with a 1000-byte buffer and 600 bytes already read, 400 are
							// requested. A chunk arriving before any header has no cont to fill.
							byte[] content = invDat.ReadBytes(cont.MissingBytes);
							cont.AddData(content);
							break;
					}
				}
			}
			if (bContinuation)
			{
				Debug.Assert(cont != null);
				
				// cont.Data asserts in debug builds that every byte has arrived. The command count
				// and byte order come from the header.
				InputCommandBuffer cmds = new InputCommandBuffer((int)cont.CommandCount, cont.Data, cont.IntelByteOrder);
				return cmds;
			}

			// Without a Continuation tag, null is returned. The caller still holds the updated
			// cont and passes it back on the next call.
			if (!bInvalidate)
			{
				Debug.Assert(cont != null);
				return null;
			}

			return null;

		}

		private void HandleGetPaintDataError(uint uiErrorCode)
		{
			// 0xFFFF gets its own exception type with a fixed message; every other code is
			// formatted into the generic message pattern.
			if (uiErrorCode == 0xFFFF)
			{
				throw new GetPaintdataDoNotShowException(SystemInstances.Engine.ResourceManager.GetString(
					typeof(Strings), "GetPaintdata_Error_InvalidIecId"));
			}
			else
			{
				string stInvalidClientId = SystemInstances.Engine.ResourceManager.GetString(
					typeof(Strings), "GetPaintdata_ErrorPattern_Unknown");
				throw new GetPaintdataException(string.Format(stInvalidClientId, uiErrorCode));
			}
		}


		private void ContinueGetPaintData(IComplexNodeWriter node, GetPaintDataContinuation cont)
		{
			Debug.Assert(cont != null);
			Debug.Assert(node != null);
			
			// The follow-up request carries only the continuation id from the target's earlier
			// header.
			IDataNodeWriter contParam = node.AddDataTag((uint)GetPaintDataTags.Continuation, ContentAlignment.Align40);
			contParam.Write(cont.ContinuationId);
		}

		private void StartGetPaintData(IComplexNodeWriter node, EventDescription ed)
		{
			Debug.Assert(node != null);
			
			// Four 32-bit values in fixed order: tag, both parameters, then client id.
			IDataNodeWriter eventDescription = node.AddDataTag((uint)GetPaintDataTags.EventDescription, ContentAlignment.Align40);
			eventDescription.Write(ed.dwTag);
			eventDescription.Write(ed.dwParam1);
			eventDescription.Write(ed.dwParam2);
			eventDescription.Write(ed.dwClientId);
			
			// optional additional event data
			if (ed.addData != null && ed.addData.HasData)
			{
				// Only sent when data is present, and padded with zero bytes to the tag alignment.
				IDataNodeWriter additionalData = node.AddDataTag((uint)GetPaintDataTags.AdditionalEventData, ContentAlignment.Align40);
				additionalData.Write(ed.addData.Data);
				additionalData.AlignWithFillByte(0);
			}			
			// optional invalidation rectangle
			if (ed.rOptInvalidRect != null)
			{
				// The rectangle is written as top-left x and y, then bottom-right x and y.
				IDataNodeWriter optionalInvalidationRect = node.AddDataTag((uint)GetPaintDataTags.OptionalInvalidRect, ContentAlignment.Align40);
				optionalInvalidationRect.Write(ed.rOptInvalidRect.ptTlX);
				optionalInvalidationRect.Write(ed.rOptInvalidRect.ptTlY);
				optionalInvalidationRect.Write(ed.rOptInvalidRect.ptBrX);
				optionalInvalidationRect.Write(ed.rOptInvalidRect.ptBrY);
			}
		}
		#endregion Communication	
	}


	#region GetPaintData
	/// <summary>
	/// Read-only holder for a finished transfer: the command count, raw bytes and byte order as
	/// received. The bytes are not parsed here.
	/// </summary>
	public class InputCommandBuffer : IPaintCommandBuffer
	{
		private int m_iCommandCount;
		private byte[] m_data;
        private bool _IntelByteOrder;

        public InputCommandBuffer(int iCmdCnt, byte[] data, bool btorderIntel)
		{
			m_iCommandCount = iCmdCnt;
			m_data = data;
            _IntelByteOrder = btorderIntel;
		}

		public int CommandCount
		{
			get
			{
				return m_iCommandCount;
			}
		}

		public byte[] Data
		{
			get
			{
				return m_data;
			}
		}

        public bool IntelByteOrder
        {
            get
            {
                return _IntelByteOrder;
            }
        }
	}
	
	/// <summary>
	/// Collects one multi-part transfer. The buffer is sized once from the header, AddData appends
	/// chunks at the running offset, and MissingBytes tells how much is still expected.
	/// </summary>
	internal class GetPaintDataContinuation
	{
		private uint m_dwContinuationId;
		private int m_iAlreadyReadBytes;
		private byte[] m_btData;
        private uint m_CmdCnt;
        private bool _bIntelByteOrder;
		
		public GetPaintDataContinuation(uint dwContId, uint iDataSize, uint iCmdCnt, bool bIntelByteOrder)
		{
			m_dwContinuationId = dwContId;
			// A size of 0 gives an empty buffer that counts as complete immediately.
			m_btData = new Byte[iDataSize];
            m_CmdCnt = iCmdCnt;
            _bIntelByteOrder = bIntelByteOrder;
		}
		
		public uint ContinuationId
		{
			get
			{
				return m_dwContinuationId;
			}
		}

		public void AddData(byte[] btData)
		{
			// CopyTo throws ArgumentException when the chunk is longer than the space left, so
			// data never grows past the header size.
			btData.CopyTo(m_btData, m_iAlreadyReadBytes);
			m_iAlreadyReadBytes += btData.Length;
		}
		
		public int MissingBytes
		{
			get
			{
				// For example, a 1000-byte buffer after chunks of 600 and 300 reports 100.
				return m_btData.Length - m_iAlreadyReadBytes;
			}
		}

		public uint CommandCount
		{
			get
			{
				return m_CmdCnt;
			}
		}

		public byte[] Data
		{
			get
			{
				Debug.Assert(m_btData.Length == m_iAlreadyReadBytes);
				return m_btData;
			}
		}

        public bool IntelByteOrder
        {
            get
            {
                return _bIntelByteOrder;
            }
        }
	}


	/// <summary>
	/// Builds payloads for additional event data: a 4-byte tag followed by the data. Instances come
	/// only from the static factory methods.
	/// </summary>
	internal class InvalidationDataHelper
	{
		private byte[] _data = new byte[0];
		private uint _uiTag;

		public byte[] ResultingData
		{
			get
			{
				// Tag 0 means nothing to send, so the data is not looked at.
				if (_uiTag == 0)
					return new Byte[0];
				
				if (_data == null) {
					throw new InvalidOperationException();
				}
				
				// BitConverter uses the machine's byte order. On a little-endian machine, tag 1
				// with 3 data bytes gives 7 bytes: 01 00 00 00, then the data.
				byte[] tag = System.BitConverter.GetBytes(_uiTag);
				byte[] tagAndData = new Byte[tag.Length + _data.Length];
				Array.Copy(tag, 0, tagAndData, 0, tag.Length);
				Array.Copy(_data, 0, tagAndData, tag.Length, _data.Length);
				return tagAndData;
			}
		}

		/// <summary>
		/// Creates a helper that holds the name of the visualization to start
		/// as a 0-terminated string.
		/// </summary>
		/// <returns>the initialized helper</returns>
		public static InvalidationDataHelper ForStartVisu(string stStartVisu)
		{
			if(stStartVisu == null)
			{
				throw new ArgumentNullException("stStartVisu");
			}

			InvalidationDataHelper data = new InvalidationDataHelper();
			// Encoding.Default is used, so the bytes depend on the runtime's default encoding,
			// unlike the ASCII used in RegisterClient.
			byte[] btStartVisu = System.Text.Encoding.Default.GetBytes(stStartVisu);
			// One extra byte holds the terminator. For example, "Main" becomes 5 bytes, and 9
			// bytes of ResultingData once the tag is added.
			data._data = new Byte[btStartVisu.Length + 1];
			Array.Copy(btStartVisu, 0, data._data, 0, btStartVisu.Length);
			
			// Don't forget the 0-termination of C-String
			data._data[data._data.Length-1] = 0;

			data._uiTag = (uint)Tags.ShowVisu;
			
			return data;
		}

        static public InvalidationDataHelper ForSetClientVersion()
        {
            InvalidationDataHelper data = new InvalidationDataHelper();

            // Three flag bits are OR'ed into one tag: 0x10000 | 0x20000 | 0x40000 = 0x70000.
            data._uiTag = (uint)ExtensibleFlags.ExtensibleMarker | (uint)ExtensibleFlags.SetClientVersion | (uint)ExtensibleFlags.ExtensibleClientFeatures;

            // RuntimeVersion Data
            byte[] paintVersionNumber = System.BitConverter.GetBytes((UInt32)ClientPaintVersionUtilities.VersionNumber);

            // Bit mask with feature bits
            UInt32 extensibleClientFeatureBits = 24;

            // The payload is two 32-bit values, the paint version then the feature mask, so
            // ResultingData is 12 bytes long.
            byte[] featureMask = System.BitConverter.GetBytes(extensibleClientFeatureBits);

            data._data = new Byte[paintVersionNumber.Length + featureMask.Length];
            // paintVersionNumber (as u32)
            Array.Copy(paintVersionNumber, 0, data._data, 0, paintVersionNumber.Length);
            // features (as u32)
            Array.Copy(featureMask, 0, data._data, paintVersionNumber.Length, featureMask.Length);

            return data;
        }

        /// <summary>
		/// hide constructor (other functions are for creating objects)
		/// </summary>
		private InvalidationDataHelper()
		{
		}
	
		#region helper functions
		/// <summary>
		/// Each flag is a single bit above the low 16 bits, so the flags combine into one tag value
		/// without overlapping.
		/// </summary>
		[Flags]
		enum ExtensibleFlags : uint
		{
			ExtensibleMarker = 0x10000,    // mark an extensible tag
			SetClientVersion = 0x20000,    // sets version
            ExtensibleClientFeatures = 0x40000,    // sets client features
		}
		
		enum Tags : uint
		{
			ShowVisu = 1,
		}
		#endregion
	}

	

	#endregion


	#region EventQUEUE
	/// <summary>
	/// Organizes events that are to be processed.
	/// </summary>
	internal class EventQueue
	{
		#region Member
		/// <summary>
		/// Each entry pairs an event with its forced flag; entries leave in the order they were
		/// added.
		/// </summary>
		private List<KeyValuePair<EventDescription, bool>> _queue = new List<KeyValuePair<EventDescription, bool>>();
		#endregion

		#region Properties
		/// <summary>
		/// Checks if this queue is empty.
		/// </summary>
		public bool Empty 
		{
			get
			{
				return _queue.Count == 0;
			}
		}
		#endregion

		#region event handling
		/// <summary>
		/// Adds a new event to the end of the queue.
		/// Events which are unnecessary or to many are filtered out in this method.
		/// </summary>
		/// <param name="ev">The event to be added.</param>
		/// <param name="bForced">Flag stored together with the event.</param>
		public void PushBack(EventDescription ev, bool bForced)
		{
			// events with tag 1 are ignored
			if (ev.dwTag == 1u)
				return;
			
			// Tag 16 events are coalesced. A run of consecutive tag-16 events collapses into the
			// newest one, together with its bForced flag. An event with another tag in between
			// starts a new entry.
			if (   ev.dwTag == 16u
				&& !Empty)
			{
				// if last event has the same tag then replace, do not add
				if (   _queue[_queue.Count-1].Key.dwTag == ev.dwTag)
				{
					_queue[_queue.Count-1] = new KeyValuePair<EventDescription, bool>(ev, bForced);
					return;
				}
			}
			
			_queue.Add(new KeyValuePair<EventDescription, bool>(ev, bForced));
		}


		/// <summary>
		/// Reads an event from the front of the queue.
		/// </summary>
		/// <param name="ev">Reads the event.</param>
		/// <param name="bForced">Flag stored together with the event.</param>
		/// <exception cref="InvalidOperationException">Queue is empty.</exception>
		public void GetFront(out EventDescription ev, out bool bForced)
		{
			if (Empty)
				throw (new InvalidOperationException("Queue is empty"));

			// The entry is removed as it is read, so each event is handed out only once.
			KeyValuePair<EventDescription, bool> descEntry = _queue[0];
			_queue.RemoveAt(0);
			
			ev = descEntry.Key;

			bForced = descEntry.Value;
		}
		#endregion
	}
	#endregion

}
