/*
 * Copies a stream onto a connected device as a named file through a chain of asynchronous device
 * services, resuming a partial copy or skipping an identical one. BeginDownload sends the target
 * name, a CRC and the length, and its reply handler compares the file the device reports with the
 * local stream. From there a start request, repeated chunk requests and a closing request follow,
 * each started from the callback of the one before. These steps share one DownloadAsyncHandler,
 * which holds the position, the chunk size, the first error and the wait handle that EndDownload
 * blocks on. GetProgress reads that handler to report bytes sent, and separate synchronous calls
 * cancel a transfer or store and read a signature for the target file.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Provides functionality for downloading a file onto a target system.
	/// </summary>
	/// <remarks>
	/// <para>Use <see cref="BeginDownload">BeginDownload</see> to initiate downloading a file.
	/// You can track the progress of the file transfer and then call
	/// <see cref="EndDownload">EndDownload</see> 
	/// to ensure that file transfer was completed successfully.</para>
	/// <para>If you disable <see cref="ICheckedFileTransfer">Checked File Transfer</see> the
	/// FileDownload Object does not check at startup whether the device supports file transfer.</para>
	/// </remarks> 
	public class FileDownload : IFileDownload3, ICheckedFileTransfer
	{	
		//FIELDS*****************
		private IOnlineDevice2 _onlineDevice;
		/// <summary>
		/// Source data. BuildCRCSum rewinds and reads it, so its position moves whenever a CRC is
		/// built and must be set again before chunks are read.
		/// </summary>
		private Stream _file;
		private string _stTargetFileName;
		/// <summary>
		/// Filled from the start reply. Its SessionID is written into every chunk request, the
		/// closing request and the cancel request, so those only make sense after the start reply
		/// has been read.
		/// </summary>
		private FileInfo _dfi;
		/// <summary>
		/// True by default. DisableCheckedFileTransfer clears it so that BeginDownload skips the
		/// support check.
		/// </summary>
		private bool _bCheckedFileTransfer = true;

		/// <summary>
		/// Handler of the most recent BeginDownload. GetProgress and AlreadyUpToDate read this
		/// field, not the result they are handed.
		/// </summary>
		private DownloadAsyncHandler _bdAsyncHandler;
		
		/// <summary>
		/// Stores the arguments only. No device traffic happens until BeginDownload.
		/// </summary>
		public FileDownload(Stream file, string stTargetFileName ,IOnlineDevice2 onlineDevice)
		{
			_onlineDevice = onlineDevice;
			_file = file;
			_stTargetFileName = stTargetFileName;
			_dfi = new FileInfo();
		}

		#region IFileDownload Members

		/// <summary>
		/// Maps the handler's stage to a reported state and byte count. While chunks are loading it
		/// asks the device for the status of the chunk that is in flight and interpolates within
		/// that chunk.
		/// </summary>
		public void GetProgress(System.IAsyncResult asRes, 
			out DownloadProgress state, 
			out long lBytesSent, 
			out long lBytesTotal)
		{
			DownloadAsyncHandler bdRes = (DownloadAsyncHandler)asRes;

			state = DownloadProgress.notStarted;
			lBytesSent = 0;
			// Size is set only once the start reply succeeds, so the total reads as 0 before that.
			lBytesTotal = (long)_bdAsyncHandler.Size;
			
			// Both notStarted and initialize are reported as initialize. Any stage not listed
			// leaves the state at notStarted with 0 bytes.
			switch (_bdAsyncHandler.Progress)
			{
				case DownloadProgress.initialize:
				case DownloadProgress.notStarted:
				{
					state = DownloadProgress.initialize;
					lBytesSent = 0;
					break;
				}
				case DownloadProgress.loading:
				{
					state = DownloadProgress.loading;
					
					Int32 usStatus, usProgress, usMaxProgress;
					Byte bType;
					_onlineDevice.GetServiceStatus(_bdAsyncHandler.DownloadAsyncResult,
						out usStatus,
						out bType,
						out usProgress,
						out usMaxProgress);
					switch (usStatus)
					{
						case (Int32)CommunicationStatus.ProgressInfo:
							// Bytes confirmed so far plus the in-flight chunk's share. Example:
							// Position 1000, Bytes 400, progress 1 of 4 gives 1000 + 400*1/4 =
							// 1100.
							lBytesSent = (long)_bdAsyncHandler.Position + (long)_bdAsyncHandler.Bytes * usProgress / usMaxProgress;
							break;
						case (Int32)CommunicationStatus.Ok:
						case (Int32)CommunicationStatus.DeviceBusy:
						case (Int32)CommunicationStatus.DeviceAlreadyConnected:
						case (Int32)CommunicationStatus.Waiting:
						case (Int32)CommunicationStatus.Busy:
							// These statuses count the whole current chunk as sent.
							lBytesSent = (long)_bdAsyncHandler.Position + (long)_bdAsyncHandler.Bytes;
							break;
							
						case (Int32)CommunicationStatus.UserAnswerNeeded:
							// Only bytes already confirmed count while the device waits for an
							// answer. Any other status leaves lBytesSent at 0.
							lBytesSent = (long)_bdAsyncHandler.Position;
							break;
					}
					break;
				}
				case DownloadProgress.end:
				{
					state = DownloadProgress.end;
					lBytesSent = (long)_bdAsyncHandler.Size;
					break;
				}
				default:
				{
					lBytesSent = 0;
					break;
				}
			}
		}

		/// <summary>
		/// Starts the transfer and returns at once. The returned handler completes once the file is
		/// identical, fully sent, cancelled or failed, and EndDownload must be called with it to
		/// get the outcome.
		/// </summary>
		public IAsyncResult BeginDownload(bool bForceOverwrite, AsyncCallback callback, object state)
		{
			// The support check throws straight to the caller, before any handler exists.
			if (_bCheckedFileTransfer)
            {
                if(!FileTransferHelper.CheckFileTransferSupport(_onlineDevice)) //reject operation if device does not support file transfer
				    throw new InvalidOperationException(Strings.FileTransferError_NotSupported);
			}
			
			// Replaces the previous handler, so progress and AlreadyUpToDate follow only the
			// latest download.
			_bdAsyncHandler = new DownloadAsyncHandler(callback, state);
			ITaggedServiceWriter service;
			IDataNodeWriter data;

            IAsyncResult result = null;
			try
			{
				//Service 8 / Folder 1 / FileName / CRC /Size
				service = _onlineDevice.CreateService(8, 1);
	
				data = ((IComplexNodeWriter)service).AddDataTag(1,ContentAlignment.Align40);
				data.Write(_stTargetFileName, Encoding.Default);
				data.AlignWithFillByte(0);

	
				data = ((IComplexNodeWriter)service).AddDataTag(2,ContentAlignment.Align40);
				// An empty stream sends zeros for both CRC and length instead of building a CRC
				// over nothing.
				if (_file.Length > 0)
				{
					data.Write(BuildCRCSum((ulong)_file.Length));
					// The length is cut to its low 32 bits. The CRC call just before it leaves the
					// stream position at the end of the data it read.
					data.Write(unchecked((uint)_file.Length));
				}
				else
				{
					data.Write((uint)0);
					data.Write((uint)0);
				}

				data = ((IComplexNodeWriter)service).AddDataTag(16,ContentAlignment.Align40);
				data.Write(1);

				// The handler is passed as the async state, which is how every later callback
				// finds the shared download state.
				result = _onlineDevice.BeginExecuteService(service,new AsyncCallback(CBExecuteDownloadData), _bdAsyncHandler);

                // When the device reports synchronous completion, the reply is handled here on the
                // caller's thread.
                if (result.CompletedSynchronously)
                {
                    CBExecuteDownloadData(result);
                }

				_bdAsyncHandler.Progress = DownloadProgress.notStarted;
			}
			catch (Exception e)
			{
				// A failure while building or sending the first request is wrapped with a
				// file-info message and completes the handler before it is returned.
				_bdAsyncHandler.Exception = new Exception(Strings.GetFileInfoFailed + e.Message);
				_bdAsyncHandler.SetCompletedSynchronously = true;
				_bdAsyncHandler.Complete();
			}

			return _bdAsyncHandler;
		}

		/// <summary>
		/// Handles the reply to the first request. It decides whether the target already holds an
		/// identical file, holds a valid prefix to resume from, or needs a fresh transfer.
		/// </summary>
		private void CBExecuteDownloadData(System.IAsyncResult result)
		{
			DownloadAsyncHandler bdResult = result.AsyncState as DownloadAsyncHandler;
			ITaggedServiceWriter service;

			// Local record of the device's reply. It is kept apart from _dfi, which is filled
			// later from the start reply.
			FileInfo dfi = new FileInfo();

			IServiceReader reader = null;
			try
			{
                // A failed service ends the download with the original exception.
                reader = _onlineDevice.EndExecuteService(result);
			}
			catch(Exception e)
			{
				bdResult.Exception = e;
				bdResult.Complete();
				return;
			}
			
			// Stays 0 unless the reply carries a tag 8 status.
			int FileStatus = 0;
			try
			{
				foreach(IServiceTagReader dataTag in reader)
				{
					// tag is service result return tag
					if (dataTag.TagId == 129)
					{
						// iterate recursive
						foreach (IServiceTagReader tag in dataTag)
						{
							switch (tag.TagId)
							{
								case 1: // filename
									dfi.Name = tag.ReadString(Encoding.Default);
									break;

								case 2: // CRCSum; size
									dfi.CRCCheckSum = tag.ReadUInt();
									dfi.Size = tag.ReadUInt();
									break;
								case 8: // FileStatus
									FileStatus = tag.ReadUShort();
									break;
								default: //  all other, i.e. whole subtags
									tag.ReadBytes();
									break;
							}
						}
					}
					else
					{
						bdResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"CommunicationError"));
						bdResult.Complete();
						// A top-level tag other than 129 fails the transfer.
						return;
					}
				}

				// A cancel requested during the first round trip stops the transfer before
				// anything is written.
				if (bdResult.Cancel)
				{
					bdResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"DownloadCancel"));
					bdResult.Complete();
					return;
				}

				// With no file name in the reply, only status 0, 1 or 16 lets the transfer go on.
				// Any other status fails it as an invalid file.
				if (dfi.Name==null || dfi.Name.Length == 0)
				{	
					// In this case Identical stays false, so a fresh or resumed transfer follows.
					if (FileStatus != 0 && FileStatus != 1 && FileStatus != 16)
					{
						bdResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"FileNotValid"));
						bdResult.Complete();
						return;
					}
				}
				else
				{
					// Identical only when the device's size equals the stream length and its CRC
					// equals the CRC of the whole stream.
					bdResult.Identical = ((long)dfi.Size == _file.Length
						&&
						dfi.CRCCheckSum ==  BuildCRCSum((ulong)_file.Length));
				}

				if (!bdResult.Identical) // we have to deal with the target file
				{
					// Resume when the target holds a non-empty prefix shorter than the stream
					// whose CRC matches the same prefix locally. Example: stream 1000 bytes,
					// target 400 bytes with a matching CRC, so chunks start at offset 400.
					if (dfi.Size > 0  && dfi.Size < (ulong)_file.Length &&
						dfi.CRCCheckSum == BuildCRCSum(dfi.Size))
					{
						// Position stays 0 on the fresh-transfer branch, so the whole stream is
						// sent.
						bdResult.Position = dfi.Size;
						bdResult.Continue = (dfi.Size != 0);

						// continue download
						//Service 8 / Folder 3 / FileName / CRCSum && Size
						service = _onlineDevice.CreateService(8, 3);
					}
					else
					{
						// Service 8 / Folder 2 / FileName / CRCSum && Size
						service = _onlineDevice.CreateService(8, 2);
					}
	
					IDataNodeWriter data = ((IComplexNodeWriter)service).AddDataTag(1,ContentAlignment.Align40);
					data.Write(_stTargetFileName, Encoding.Default);
					data.AlignWithFillByte(0);

		
					data = ((IComplexNodeWriter)service).AddDataTag(2,ContentAlignment.Align40);
					data.Write(BuildCRCSum((ulong)_file.Length));
					data.Write(unchecked((uint)_file.Length));

                    // The start request always announces the full stream's CRC and length, whether
                    // the transfer resumes or starts fresh.
                    IAsyncResult startResult = _onlineDevice.BeginExecuteService(service, new AsyncCallback(CBExecuteStartDownload), bdResult);
					bdResult.Progress = DownloadProgress.initialize;

                    if (startResult.CompletedSynchronously)
                    {
                        CBExecuteStartDownload(startResult);
                    }
                }
				else
				{
					// An identical target ends the download with no error and nothing sent.
					// AlreadyUpToDate then reports true.
					bdResult.Complete();
				}
			}
			catch (Exception ex)
			{
				bdResult.Exception = ex;
				bdResult.Complete();
			}
		}

		/// <summary>
		/// Reads the start reply, which must consist of tag 132 only. On status 0 it sets the total
		/// size, places the stream at the resume position and sends the first chunk.
		/// </summary>
		private void CBExecuteStartDownload(System.IAsyncResult result)
		{
			Int32 usErr = 0;
			DownloadAsyncHandler bdResult = result.AsyncState as DownloadAsyncHandler;
			try
			{
                IServiceReader reader = _onlineDevice.EndExecuteService(result);
				// Fields from tag 132 go into _dfi, so the session id is available to all later
				// requests.
				foreach(IServiceTagReader dataTag in reader)
				{
					if (dataTag.TagId == 132)
					{
						foreach (IServiceTagReader tag in dataTag)
						{
							switch (tag.TagId)
							{
								case 1: // filename
									_dfi.Name = tag.ReadString(Encoding.Default);
									break;

								case 2: // CRCSum; size
									_dfi.CRCCheckSum = tag.ReadUInt();
									_dfi.Size = tag.ReadUInt();
									break;

								case 3:
									_dfi.SessionID = tag.ReadUInt();
									break;

								case 8: // FileStatus
									usErr = tag.ReadUShort();
									break;
								default: //  all other, i.e. whole subtags
									tag.ReadBytes();
									break;
							}
						}
					}
					else
					{
						bdResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"CommunicationError"));
						bdResult.Complete();
						// An unexpected tag forces the error branch below. The first stored
						// exception stays, because the Exception setter ignores later values.
						usErr = (int)FileTransferStatus.ERR_INVALID_RESULT_PACKAGE; 
					}
				}

                // Size is set only here, which makes RemainingBytes meaningful from this point on.
                if (usErr == 0)
                {
                    bdResult.Size = (ulong)_file.Length;
                    ulong ulPosition = bdResult.Position;

                    // Required because BuildCRCSum moved the stream. Example: after resuming at
                    // 400, reading starts at byte 400 instead of wherever the CRC pass stopped.
                    _file.Position = (long)ulPosition;

                    // send the file
                    bdResult.Progress = DownloadProgress.initialize;
                    SendNextBytes(bdResult);
                }
                else
                {
                    String stError = "";
                    switch (usErr)
                    {
                        case ((int)FileTransferStatus.ERR_INVALID_FILE):
                            stError = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "InvalidFile");
                            break;
                        case 13:
                            stError = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "ErrInvalidResultPackage");
                            break;
                        case ((int)FileTransferStatus.ERR_INVALID_RESULT_PACKAGE):
                            stError = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "CommunicationError");
                            break;
                        case ((int)FileTransferStatus.ERR_CONCURRENT_FILE_TRANSFER):
                            stError = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "ErrFileTransferDuplicate");
                            break;
                        case ((int)FileTransferStatus.ERR_INVALID_SIZE):
                            stError = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "FileSizeError");
                            break;
                        case ((int)FileTransferStatus.ERR_INVALID_CRC):
                            stError = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "FileCRCError");
                            break;
                        default:
                            stError = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "FileTransferError");
                            break;
                    }
                    bdResult.Exception = new Exception(stError);
                    bdResult.Complete();
                }
			}
			catch (Exception e)
			{
				bdResult.Exception = e;
				bdResult.Complete();
			}

		}

		/// <summary>
		/// Builds one chunk request: the session id, then as many stream bytes as fit or remain,
		/// then tag 6 with the byte count. Its callback continues the loop.
		/// </summary>
		private void SendNextBytes(DownloadAsyncHandler bdAsyncResult)
		{
			ITaggedServiceWriter service;
			IDataNodeWriter data;
			
			//Service 8 / Folder 4 / FileSize in Stream / Content Data
			
			IAsyncResult result = null;
			
			try
			{
				service = _onlineDevice.CreateService(8, 4);

				// The size tag is added first and written last, once the chunk length is known.
				IDataNodeWriter sizeItem = ((IComplexNodeWriter)service).AddDataTag(6,ContentAlignment.Align40);

				data = ((IComplexNodeWriter)service).AddDataTag(5,ContentAlignment.Align40);
		
				data.Write(_dfi.SessionID);
				// Seven bytes of the tag's space are held back from the chunk. Example: 1000
				// available and 500 remaining gives min(993, 500) = 500.
				bdAsyncResult.Bytes = unchecked((uint)Math.Min((ulong)data.AvailableBytes - 7 , bdAsyncResult.RemainingBytes));
				Byte[] bufbin = new Byte[bdAsyncResult.Bytes];

				// The chunk is read from the current stream position, which moves forward with
				// each chunk.
				_file.Read(bufbin, 0, (int)bdAsyncResult.Bytes);
				data.Write(bufbin);
				data.AlignWithFillByte(0);
				sizeItem.Write(bdAsyncResult.Bytes);

				bdAsyncResult.Progress = DownloadProgress.loading;

				// The async result is kept so GetProgress can query the status of this chunk while
				// it is in flight.
				result = _onlineDevice.BeginExecuteService(service, new AsyncCallback(CBExecuteDownload), bdAsyncResult);
				bdAsyncResult.DownloadAsyncResult = result;

                if (result.CompletedSynchronously)
                {
                    CBExecuteDownload(result);
                }
			}
			catch (Exception e)
			{
				bdAsyncResult.Exception = e;
				bdAsyncResult.Complete();
			}
		}

		/// <summary>
		/// Checks a chunk reply, which must contain only tag 5 with status 0. It then advances the
		/// position and either sends the next chunk or sends the closing request.
		/// </summary>
		private void CBExecuteDownload(IAsyncResult result)
		{
			DownloadAsyncHandler bdAsyncResult = result.AsyncState as DownloadAsyncHandler;
			
			try
			{
				IServiceReader reader = _onlineDevice.EndExecuteService(result);
				foreach (IServiceTagReader dataTag in reader)
				{
					if (dataTag.TagId == 5)
					{
						ushort usErr = dataTag.ReadUShort();
						if (usErr == (int)FileTransferStatus.ERR_NOT_ENOUGH_MEMORY)
						{	
							bdAsyncResult.Exception = new Exception(Strings.ErrDiskFull);
							bdAsyncResult.Complete();
							return;
						}
						else if (usErr != 0)
						{
							bdAsyncResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"WrongAnswer"));
							bdAsyncResult.Complete();
							return;
						}
					}
					else
					{
						bdAsyncResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"WrongAnswer"));
						bdAsyncResult.Complete();
						return;
					}
				}
			}
			catch (Exception e)
			{
				bdAsyncResult.Exception = e;
				bdAsyncResult.Complete();
				return;
			}
			
			// The position is advanced only after the device has accepted the chunk.
			bdAsyncResult.Position += bdAsyncResult.Bytes;
				
			// A cancel completes the handler here, so the IsCompleted check below stops both
			// further chunks and the closing request.
			if (bdAsyncResult.Cancel)
			{
				bdAsyncResult.Exception = new Exception(Strings.DownloadCancel);
				bdAsyncResult.Complete();
			}

			// IsCompleted also catches completion from any other path, which ends the loop.
			if (bdAsyncResult.RemainingBytes > 0 && !bdAsyncResult.IsCompleted)
			{
				SendNextBytes(bdAsyncResult);
			}
			else
			{
				//Service 8 / Folder 8 / FileName
				try
				{
					// A cancelled download is not closed. The cancel request itself is sent by
					// CancelDownload.
					if (!bdAsyncResult.Cancel)
					{
						ITaggedServiceWriter service;
						service = _onlineDevice.CreateService(8, 8);
						IDataNodeWriter data = ((IComplexNodeWriter)service).AddDataTag(7, ContentAlignment.Align40);
						data.Write(_dfi.SessionID);
						data.Write(_stTargetFileName, Encoding.Default);
						data.AlignWithFillByte(0);
						IAsyncResult closeResult = _onlineDevice.BeginExecuteService(service,new AsyncCallback(CBEnd), bdAsyncResult);
						bdAsyncResult.Progress = DownloadProgress.end;
						if (closeResult.CompletedSynchronously)
						{
							CBEnd(closeResult);
						}
					}
				}
				catch (Exception e)
				{
					bdAsyncResult.Exception = e;
					bdAsyncResult.Complete();
				}
			}
		}

		/// <summary>
		/// Handles the closing reply. A non-zero tag 7 status or any other tag records an error,
		/// and the handler is completed either way so EndDownload can finish.
		/// </summary>
		private void CBEnd(IAsyncResult result)
		{
			DownloadAsyncHandler bdAsyncResult = result.AsyncState as DownloadAsyncHandler;
			
			try
			{
				IServiceReader reader = _onlineDevice.EndExecuteService(result);
				foreach (IServiceTagReader dataTag in reader)
				{
					if (dataTag.TagId == 7)
					{
						ushort usErr = dataTag.ReadUShort();
						if (usErr != 0)
						{
							if (usErr == (int)FileTransferStatus.ERR_INVALID_SIZE)
								bdAsyncResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "FileSizeError"));
							else if (usErr == (int)FileTransferStatus.ERR_INVALID_CRC)
								bdAsyncResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "FileCRCError"));
							else
								bdAsyncResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "WrongAnswer"));
						}
					}
					else
					{
						bdAsyncResult.Exception = new Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "WrongAnswer"));
						
					}
				}

				// On cancel, the first recorded error is kept, because the Exception setter
				// ignores later values.
				if (bdAsyncResult.Cancel)
				{
					bdAsyncResult.Exception = new Exception(Strings.DownloadCancel);
					bdAsyncResult.Complete();
				}
				
				bdAsyncResult.Complete();
			}
			catch (Exception e)
			{
				bdAsyncResult.Exception = e;
				bdAsyncResult.Complete();
			}
		}

		
		/// <summary>
		/// Blocks until the download finishes, then releases the wait handle and rethrows the first
		/// recorded error.
		/// </summary>
		public void EndDownload(IAsyncResult result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(String.Format("IAsyncResult == null"));
			}
			
			DownloadAsyncHandler ar = result as DownloadAsyncHandler;
			if (ar == null)
			{
				throw new global::System.ArgumentException(String.Format("IAsyncResult == null"));
			}

			// An error already recorded is thrown before waiting and before the handler is
			// disposed.
			if (ar.Exception != null)
			{
				throw ar.Exception;
			}

			// Throws on a second call with the same result, because Dispose clears the wait
			// handle.
			ar.Validate();

			// Wait for operation to complete, then return result or throw exception
			ar.AsyncWaitHandle.WaitOne();
			// After this, IsCompleted on the handler returns true and its AsyncState is null.
			ar.Dispose();	
			if (ar.Exception != null)
			{
				throw ar.Exception;
			}
		}

		#endregion

		/// <summary>
		/// Builds a CRC over the first ulSize bytes of the stream in 256-byte blocks. The final
		/// partial block is passed to CRC32Finish.
		/// </summary>
		private uint BuildCRCSum(ulong ulSize)
		{		
			CRCSum crcSum = new CRCSum();
			int iMaxBuffer = 256;
			Byte[] bufbin = new Byte[iMaxBuffer];

			// Example: 600 bytes gives 2 full blocks and a remainder of 600 - 512 = 88 bytes. A
			// multiple of 256 leaves a remainder of 0.
			int iCrcBlocks = (int)(ulSize / (ulong)iMaxBuffer);
			
			// The CRC always starts from the beginning of the stream, whatever its current
			// position.
			_file.Position = 0;

			for (int i = 0; i < iCrcBlocks; i++)
			{
				_file.Read(bufbin, 0, iMaxBuffer);
				crcSum.CRC32Update(bufbin, iMaxBuffer);
			}
		
			// Last Read with Data between 0-255
			int iRemainder = (int)ulSize - (iCrcBlocks * iMaxBuffer);
			// The stream is left at ulSize, so callers that read data afterwards must position it
			// again.
			_file.Read(bufbin, 0, iRemainder);
			return crcSum.CRC32Finish(bufbin,iRemainder);
		}
		#region IFileDownload Members

	
		/// <summary>
		/// Sets the cancel flag that the callbacks check between steps, then synchronously sends
		/// the cancel request with the session id and target name. A failure while sending is not
		/// reported.
		/// </summary>
		public void CancelDownload(IAsyncResult result)
		{
			((DownloadAsyncHandler)result).Cancel = true;

			ITaggedServiceWriter service = null;

			try
			{
				// If the start reply has not arrived yet, _dfi.SessionID is still its default
				// value.
				service = _onlineDevice.CreateService(8, 9);
				IDataNodeWriter data = ((IComplexNodeWriter)service).AddDataTag(7, ContentAlignment.Align40);
				data.Write(_dfi.SessionID);
				data.Write(_stTargetFileName, Encoding.Default);
				data.AlignWithFillByte(0);

				_onlineDevice.ExecuteService(service);
			}
			catch
			{}
		}

		/// <summary>
		/// Asks the device, through service 8/10, to store a signature for the target file, sending
		/// the name, a zero CRC and the stream length.
		/// </summary>
		public void SafeSignature()
		{
			// The device must also implement IOnlineDevice. Otherwise a not-connected exception is
			// thrown before any request is made.
			IOnlineDevice op = _onlineDevice as IOnlineDevice;
			if (op == null)
				throw new DeviceNotConnectedException(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "NoConnection"));

			ITaggedServiceWriter service = null;
			try
			{
				service = op.CreateService(8, 10);
				IDataNodeWriter data = ((IComplexNodeWriter)service).AddDataTag(1, ContentAlignment.Align40);
				data.Write(_stTargetFileName, Encoding.Default);

				data = ((IComplexNodeWriter)service).AddDataTag(2, ContentAlignment.Align40);
				data.Write((uint)0);
				data.Write(unchecked((uint)_file.Length));
				foreach(IServiceTagReader dataTag in op.ExecuteService(service))
				{
					if (dataTag.TagId == 8)
					{
						ushort usErr = dataTag.ReadUShort();
						if (usErr == (int)FileTransferStatus.ERR_NOT_IMPLEMENTED)
							throw new global::System.Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "SignatureNotImplemented"));
						else if (usErr != 0)
							throw new global::System.Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"SafeingSignatureFailed"));
					}
					else
					{
						throw new global::System.Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"CommunicationError"));
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads the stored signature for the target file from the tag 9 reply. It returns 0 when
		/// no tag 9 arrives or the request does not finish.
		/// </summary>
		public uint GetSafedSignature()
		{
			uint ui = 0;

			IOnlineDevice op = _onlineDevice as IOnlineDevice;
			if (op == null)
				throw new DeviceNotConnectedException(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "NoConnection"));

			try
			{
				ITaggedServiceWriter service = op.CreateService(8, 11);
				IDataNodeWriter data = ((IComplexNodeWriter)service).AddDataTag(1, ContentAlignment.Align40);
				data.Write(_stTargetFileName, Encoding.Default);

				// A tag 8 status is checked for errors. Any tag other than 8 or 9 is treated as a
				// communication error.
				foreach(IServiceTagReader dataTag in op.ExecuteService(service))
				{
					if (dataTag.TagId == 9)
					{
						ui = dataTag.ReadUInt();
					}
					else if (dataTag.TagId == 8)
					{
						ushort usErr = dataTag.ReadUShort();
						if (usErr == (int)FileTransferStatus.ERR_NOT_IMPLEMENTED)
							throw new global::System.Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "SignatureNotImplemented"));
						else if (usErr != 0)
							throw new global::System.Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"NoSignature"));
					}
					else
					{
						throw new global::System.Exception(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings),"CommunicationError"));
					}
				}
			}
			catch
			{
			}

			return ui;
		}

		#endregion

		#region ICheckedFileTransfer Members

		/// <summary>
		/// True only after a download has started and its first reply found the target identical to
		/// the stream.
		/// </summary>
		public bool AlreadyUpToDate
		{
			get { return (_bdAsyncHandler != null && _bdAsyncHandler.Identical); }
		}

		/// <summary>
		/// Affects only later BeginDownload calls, because the check runs at their start.
		/// </summary>
		public void DisableCheckedFileTransfer()
		{
			_bCheckedFileTransfer = false;
		}

		#endregion //ICheckedFileTransfer Members


		/// <summary>
		/// Shared state of one download: callback and state for the caller, a manual-reset wait
		/// handle, the first error, and counters for bytes confirmed, the current chunk and the
		/// total.
		/// </summary>
		private class DownloadAsyncHandler : IAsyncResult
		{
			private AsyncCallback	_callback;
			private object			_state;
			private bool			_bCompletedSynchronously;

			private Exception		_ex;
			private bool			_bIdentical;
			private bool			_bContinue;
			private bool			_bCancel;
			private ulong			_ulPosition;
			private uint			_uiBytes;
			private ulong			_ulSize;

            /// <summary>
            /// The chunk request currently in flight. GetProgress queries its status.
            /// </summary>
            private IAsyncResult    _asResultDownload;

			private System.Threading.ManualResetEvent _waitHandle;

            #region Constructor

            /// <summary>
            /// The wait handle starts unsignalled and is set by Complete or
            /// SetCompletedSynchronously.
            /// </summary>
            public DownloadAsyncHandler(AsyncCallback callback, object state)
			{
				_callback = callback;
				_state = state;
				_waitHandle = new System.Threading.ManualResetEvent(false);
			}
			#endregion

            #region Getter/Setter

            public IAsyncResult DownloadAsyncResult
            {
                get { return _asResultDownload; }
                set { _asResultDownload = value; }
            }

            private DownloadProgress _progress;
            public DownloadProgress Progress
            {
                get { return _progress; }
                set { _progress = value; }
            }

            /// <summary>
            /// Cancels the download
            /// </summary>
            public bool Cancel
            {
                get { return _bCancel; }
                set { _bCancel = value; }
            }


            #region Size
            public ulong Size
            {
                get { return _ulSize; }
                set { _ulSize = value; }
            }
            #endregion

            #region Uploadsize
            public uint Bytes
            {
                get { return _uiBytes; }
                set { _uiBytes = value; }
            }
            #endregion

            #region RemainingBytes
            /// <summary>
            /// Total size minus bytes confirmed. It is meaningful once Size has been set from the
            /// stream length.
            /// </summary>
            public ulong RemainingBytes
            {
                get { return _ulSize - _ulPosition; }
            }
            #endregion

            #region Identical
            public bool Identical
            {
                get { return _bIdentical; }
                set { _bIdentical = value; }
            }
            #endregion

            #region Position
            public ulong Position
            {
                get { return _ulPosition; }
                set { _ulPosition = value; }
            }
            #endregion

            #region Continue
            public bool Continue
            {
                get { return _bContinue; }
                set { _bContinue = value; }
            }
            #endregion

            #region Exception

            /// <summary>
            /// Only the first assigned exception is kept, so the earliest failure is the one
            /// EndDownload throws.
            /// </summary>
            public Exception Exception
            {
                get { return _ex; }
                set { if (_ex == null) { _ex = value; } }
            }
            #endregion

            /// <summary>
            /// Signals the wait handle as well as recording the flag.
            /// </summary>
            public bool SetCompletedSynchronously
            {
                set
                {
                    _waitHandle.Set();
                    _bCompletedSynchronously = value;
                }
            }
            #endregion

            #region Method
            /// <summary>
            /// Signals waiters and then calls the caller's callback. An exception thrown by the
            /// callback is caught here so it cannot escape into the download chain.
            /// </summary>
            public void Complete()
			{
				try
				{
					_waitHandle.Set();
					if (_callback != null)
					{
						_callback(this);
					}
				}
				catch
				{}
			}

			/// <summary>
			/// Closes the wait handle and drops the references. A second call does nothing because
			/// the handle is already null.
			/// </summary>
			public void Dispose()
			{
				if (_waitHandle != null)
				{
					_waitHandle.Close();
					_waitHandle = null;
					_state = null;
					_callback = null;
				}
			}

			/// <summary>
			/// Guards against using a handler after Dispose.
			/// </summary>
			public void Validate()
			{
				if (_waitHandle == null)
				{
					throw new InvalidOperationException();
				}
			}
			#endregion

			#region IAsyncResult Members

			/// <summary>
			/// A User-defined object that contains information about the asynchronous operation.
			/// </summary>
			public object AsyncState
			{
				get { return _state; }
			}


			/// <summary>
			/// Specifies whether the underlying asynchronous operation completed synchronously or not.
			/// </summary>
			public bool CompletedSynchronously
			{
				get { return _bCompletedSynchronously; }
			}


			/// <summary>
			/// A System.Threading.ManualResetEvent used to block processing while waiting for the operation to complete.
			/// </summary>
			public System.Threading.ManualResetEvent AsyncWaitHandle
			{
				get { return _waitHandle; }
			}

			System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
			{
				get
				{
					return (this.AsyncWaitHandle);
				}
			}


			/// <summary>
			/// Specifies whether the underlying asynchronous operation has completed.
			/// </summary>
			public bool IsCompleted
			{
				// Tests the wait handle without blocking. A disposed handler counts as completed.
				get
				{
					if (_waitHandle == null)
					{
						// have been disposed
						return true;
					}
					else
					{
						return _waitHandle.WaitOne(0, false);
					}
				}
			}
			#endregion

        }
	}
}
