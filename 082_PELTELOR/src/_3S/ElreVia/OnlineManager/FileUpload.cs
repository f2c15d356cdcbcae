/*
 * Copies a named file from the online device into a host stream, working through a chain of
 * asynchronous service calls. BeginUpload asks the device for file info and sends the local
 * stream's CRC and length when the stream is not empty. CBBeginUpload then ends with "already
 * identical", resumes (service 8/6) or restarts (service 8/5). CBExcecuteStart reads the session
 * ID and requests the first block, and CBExecuteUpload appends each block and asks for the next
 * until the last one arrives. Service 8/8 then finishes, and CBExecuteEnd checks the size and CRC
 * against the stream. An UploadAsyncHandler carries state through every step, and EndUpload waits
 * on it and rethrows any stored exception.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineManager;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// One instance holds a single target stream, a runtime file name and a shared _dfi, so it is
	/// built for one transfer at a time.
	/// </summary>
	public class FileUpload : IFileUpload4, ICheckedFileTransfer
	{
		/// <summary>
		/// The destination stream. BuildCRCSum also reads from it and moves its Position, which the
		/// block writes in CBExecuteUpload depend on.
		/// </summary>
		private Stream _file;
		private string _stRuntimeFileName;
		private IOnlineDevice2 _device;
		/// <summary>
		/// Filled from the device's replies (name, CRC, size, session ID) and read by the later
		/// callbacks. It belongs to the instance, not to the handler, so every upload started on
		/// this instance shares it.
		/// </summary>
		private FileInfo _dfi;
		private string _sHostPath;
		/// <summary>
		/// Set only when CBBeginUpload finds the remote file identical to the stream, and read
		/// through AlreadyUpToDate.
		/// </summary>
		private bool _alreadyUpToDate;
		/// <summary>
		/// When true, BeginUpload first checks that the device supports file transfer.
		/// DisableCheckedFileTransfer turns it off.
		/// </summary>
		private bool _bCheckedFileTransfer = true;
		
	
		
		public FileUpload(Stream file, string stRuntimeFileName, IOnlineDevice2 onlineDevice)
		{
			_device = onlineDevice;
			_file = file;
			_stRuntimeFileName = stRuntimeFileName;
			_dfi = new FileInfo();
		}
		
		/// <summary>
		/// Per-call state passed as the AsyncState of every device service call, so each callback
		/// can find progress, size, cancel flag and error. Its wait handle is signalled once the
		/// transfer ends.
		/// </summary>
		private class UploadAsyncHandler : IAsyncResult
		{
			private AsyncCallback _callback;
			private object _state;
			private bool _bCompletedSynchronously;
			private Exception _ex;
			private bool _bIdentical;
			private bool _bContinue;
			private bool _bCancel;

			private ulong _ulPosition;
			private uint _uiBytes;
			private ulong _ulSize;
			private IAsyncResult _asResultUpload;
			/// <summary>
			/// Manual-reset, so once it is set it stays signalled for EndUpload, IsCompleted and
			/// later waits alike.
			/// </summary>
			private System.Threading.ManualResetEvent _waitHandle;
			private UploadProgress _progress;

			public UploadAsyncHandler(AsyncCallback callback, object state)
			{
				_callback = callback;
				_state = state;
				
				_waitHandle = new System.Threading.ManualResetEvent(false);
			}
			
			public bool Cancel
			{
				get { return _bCancel; }
				set { _bCancel = value; }
			}
			
			public ulong Position
			{
				get { return _ulPosition; }
				set { _ulPosition = value; }
			}
			
			public UploadProgress Progress
			{
				get {return _progress;}
				set {_progress = value; }
			}
			
			public IAsyncResult UploadAsyncResult
			{
				get {return _asResultUpload;}
				set {_asResultUpload = value;}
			}
			
			public ulong Size{
				get{return _ulSize;}
				set{_ulSize = value;}
			}
			
			public uint Bytes{
				get{return _uiBytes;}
				set{_uiBytes = value;}
			}
			
			/// <summary>
			/// Total size minus the stream position after the last block write.
			/// </summary>
			public ulong RemainingBytes
			{
				get { return _ulSize - _ulPosition; }
			}
			
			public bool Identical
			{
				get { return _bIdentical; }
				set { _bIdentical = value; }
			}
			
			public bool Continue
			{
				get { return _bContinue; }
				set { _bContinue = value; }
			}
			
			public Exception Exception
			{
				get { return _ex; }
				set { _ex = value; }
			}

			/// <summary>
			/// Write-only. It signals the wait handle as well as recording the flag, so a failure
			/// in BeginUpload counts as finished before any callback runs.
			/// </summary>
			public bool SetCompletedSynchronously
			{
				set { 
					_waitHandle.Set();
					_bCompletedSynchronously = value; 
				}
			}
			
			/// <summary>
			/// Signals waiters before invoking the caller's callback. An exception thrown by the
			/// callback is swallowed so it cannot break the service callback chain.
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
				{
				}
			}
			
			/// <summary>
			/// Closes the handle and drops the state and callback. After this, Validate throws, so
			/// a second EndUpload on the same result fails.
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
			
			public void Validate()
			{
				if (_waitHandle == null) throw new InvalidOperationException();
			}

			#region IAsyncResult Members

			public object AsyncState
			{
				get { return  _state; }
			}

			public bool CompletedSynchronously
			{
				get { return _bCompletedSynchronously; }
			}

			public System.Threading.ManualResetEvent AsyncWaitHandle
			{
				get { return _waitHandle; }
			}

			System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
			{
				get { return AsyncWaitHandle; }
			}

			/// <summary>
			/// Polls the wait handle with a zero timeout. It must not be read after Dispose,
			/// because the handle is then null.
			/// </summary>
			public bool IsCompleted
			{
				get { return _waitHandle.WaitOne(0, false); }
			}
			#endregion
		}
		
		#region IFileUpload2 Members

		#region IFileUpload1 Members

		
		
		/// <summary>
		/// EndUpload deletes the file at this path through AuthFile.Delete whenever the upload
		/// fails.
		/// </summary>
		public void SetHostPath(string sHostPath)
		{
			_sHostPath = sHostPath;
		}
		#region IFileUpload Members

		//is called before the async call to get progress information
		public void GetProgress(IAsyncResult asRes, out UploadProgress state, out long lBytesSent, out long lBytesTotal)
		{
			// Throws InvalidCastException if asRes did not come from BeginUpload. The total is the
			// size the device reported, which stays 0 until CBBeginUpload has read tag 2.
			UploadAsyncHandler aSRes = (UploadAsyncHandler)asRes;
			state = UploadProgress.AUTHORIZATION_FILE_CREATION;
			lBytesSent = 0;
			lBytesTotal = (long)aSRes.Size;
			// Both early stages are reported as DETERMINE_FILENAME with nothing sent. COMPLETING
			// reports the full size as sent.
			switch (aSRes.Progress)
			{
				case UploadProgress.AUTHORIZATION_FILE_CREATION:
				case UploadProgress.DETERMINE_FILENAME:
					state = UploadProgress.DETERMINE_FILENAME;
					lBytesSent = 0;
					break;
				case UploadProgress.UPLOADING_FILE:
					state = UploadProgress.UPLOADING_FILE;
					int status = 0;
					byte serviceStatus;
					int wBlockCount=0;
					int wBlockNum=0;
					_device.GetServiceStatus(aSRes.UploadAsyncResult, out status, out serviceStatus, out wBlockCount, out wBlockNum);
					// The service status decides how much of the block now in flight is counted on
					// top of Position.
					switch (status)
					{
						case 0: 
						case 17: 
						case 33: 
						case 34: 
						case 4096:
							lBytesSent = (long)aSRes.Position + aSRes.Bytes;
							break;
						// Counts part of the current block. For example, with Position 1000, Bytes
						// 400, wBlockCount 1 and wBlockNum 4, it gives 1000 + 400*1/4 = 1100.
						case 16:
							lBytesSent = (long)aSRes.Position + (aSRes.Bytes * wBlockCount / wBlockNum);
							break;
						// Counts only what has been written to the stream so far. Any other status
						// leaves lBytesSent at 0.
						case 32:
							lBytesSent = (long)aSRes.Position;
							break;
						default:
							break;
					}
					break;
				case UploadProgress.COMPLETING:
					state = UploadProgress.COMPLETING;
					lBytesSent = (long)aSRes.Size;
					break;
				default:
					lBytesSent = 0;
					break;
			}
		}

		#endregion

		#endregion

		#endregion
		
		#region File transfer services specific code
		#region IFileUpload2 Members

		/// <summary>
		/// The _bforceOverride parameter is not read. The overwrite decision is made later by
		/// prompting the user in CBBeginUpload.
		/// </summary>
		public IAsyncResult BeginUpload(bool _bforceOverride, AsyncCallback callback, object state)
		{
			if (_bCheckedFileTransfer && !FileTransferHelper.CheckFileTransferSupport(_device))
			{
				throw new InvalidOperationException(Strings.FileTransferError_NotSupported);
			}
			
			UploadAsyncHandler aSRes = new UploadAsyncHandler(callback, state);
			try
			{
				// Service 8/1: asks the device for information about the runtime file.
				ITaggedServiceWriter asGetFileInfo = _device.CreateService(8, 1);

				IDataNodeWriter request = asGetFileInfo.AddDataTag(1, ContentAlignment.Align40);//request
				request.Write(_stRuntimeFileName, Encoding.Default);
				request.AlignWithFillByte(0);
				// An empty local stream sends no CRC tag, so the stream's CRC and length are
				// offered only when there is something to resume from.
				if (_file.Length > 0)
				{
					IDataNodeWriter crcNode = asGetFileInfo.AddDataTag(2, ContentAlignment.Align40);//crc
					crcNode.Write(BuildCRCSum((ulong)_file.Length));
					crcNode.Write((uint)_file.Length);
				}
				asGetFileInfo.AddDataTag(16, ContentAlignment.Align40).Write(2);
				aSRes.Progress = UploadProgress.AUTHORIZATION_FILE_CREATION;

				IAsyncResult asyncResultGetInfo = null;
				if (!aSRes.Cancel)
				{ 
					// The reply goes to CBBeginUpload with the handler as state. If the call
					// completes synchronously, the callback is run directly below.
					asyncResultGetInfo = _device.BeginExecuteService(asGetFileInfo, new AsyncCallback(CBBeginUpload), aSRes);
				}
				else
				{
					aSRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UploadCancel"));
					aSRes.Complete();
				}
				
				if (asyncResultGetInfo.CompletedSynchronously)
				{
					CBBeginUpload(asyncResultGetInfo);
				}
			}
			catch (Exception e)
			{
				aSRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GetFileInfoFailed " + e.Message));
				// Marks the handler finished so that EndUpload returns at once and rethrows this
				// exception.
				aSRes.SetCompletedSynchronously = true;
				aSRes.Complete();
			}
			return aSRes;
		}

		/// <summary>
		/// Waits for completion, then rethrows any stored failure. On every failure the file at the
		/// host path is deleted before the exception is rethrown.
		/// </summary>
		public void EndUpload(IAsyncResult result)
		{
			try
			{				
				if (result == null) throw new ArgumentNullException(string.Format("AsyncResult == null"));
				UploadAsyncHandler asUpload = result as UploadAsyncHandler;
				if (asUpload == null) throw new ArgumentException(string.Format("IAsyncResult == null)"));
				asUpload.Validate();
				// Blocks until some step of the chain calls Complete or SetCompletedSynchronously.
				asUpload.AsyncWaitHandle.WaitOne();
				if (asUpload.Exception != null)									
				{
					throw asUpload.Exception;
				}
				// Reached only on success. A failed result is not disposed here.
				asUpload.Dispose();
			}
			catch (Exception ex)
			{
				AuthFile.Delete(this._sHostPath);
				throw ex;
			}
		}
		
		private void CBBeginUpload(IAsyncResult writeFileResult)
		{
			// Gets the handler back from the AsyncState passed to BeginExecuteService.
			UploadAsyncHandler internalRes = writeFileResult.AsyncState as UploadAsyncHandler;
			int status = 0x00;
			try
			{
				// Only a top-level tag 0x81 is accepted. Inside it, tag 1 gives the remote name,
				// tag 2 gives the CRC and then the size, and tag 8 gives the status.
				foreach (IServiceTagReader dataNodes in _device.EndExecuteService(writeFileResult))
				{
					if (dataNodes.TagId == 0x81)
					{
						foreach (IServiceTagReader dataNode in dataNodes)
						{
							switch (dataNode.TagId)
							{
								case 1:
									_dfi.Name = dataNode.ReadString(Encoding.Default);
									break;
								case 2:
									_dfi.CRCCheckSum = dataNode.ReadUInt();
									_dfi.Size = dataNode.ReadUInt();
									internalRes.Size = _dfi.Size;
									break;
								case 8:
                                	status = dataNode.ReadUShort();
									break;
								default:
									// Unknown sub-tags are read and thrown away so the reader
									// moves past them.
									dataNode.ReadBytes();
									break;
							}
						}
					}
					else
					{
						// Any other top-level tag is treated as a communication error, and status
						// 14 keeps the success branch below from running.
						internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError"));
						internalRes.Complete();
						status = 14;
					}
				}
				// A cancel set by CancelUpload while the request was in flight stops the chain
				// here.
				if (internalRes.Cancel)
				{
					internalRes.Exception = new Exception("Upload has been canceled");
					internalRes.Complete();
				}
				else
				{
					// A reported size of 0 is accepted only when the reported CRC is 1. Otherwise
					// both size and CRC must be non-zero.
					bool zeroFileAndZeroCRC = _dfi.Size == 0 && _dfi.CRCCheckSum == 1;
					// A non-zero status or an empty remote name makes the file count as not valid.
					if (status == 0 && _dfi.Name.Length > 0)
					{
						if (zeroFileAndZeroCRC || (_dfi.Size != 0 && _dfi.CRCCheckSum != 0))
						{
							// Identical means the stream already holds exactly the remote file:
							// the same length and the same CRC over the whole stream.
							internalRes.Identical = (long)_dfi.Size == _file.Length && _dfi.CRCCheckSum == BuildCRCSum((ulong)_file.Length);

							if (!internalRes.Identical)
							{
								uint uiCRCSum = BuildCRCSum((ulong)_file.Length);
								// Resume case: the stream is not empty and its CRC matches the
								// reported CRC even though the file is not identical. Service 8/6
								// then sends the local CRC and length. Otherwise service 8/5
								// starts from zero.
								internalRes.Continue = _file.Length > 0 && uiCRCSum == _dfi.CRCCheckSum;
								ITaggedServiceWriter asTransferFileRequest;
								if (internalRes.Continue)
								{
									asTransferFileRequest = _device.CreateService(8, 6);
								}
								else
								{
									asTransferFileRequest = _device.CreateService(8, 5);
								}
								IDataNodeWriter request = asTransferFileRequest.AddDataTag(1, ContentAlignment.Align40);//request
								request.Write(_stRuntimeFileName, Encoding.Default);
								request.AlignWithFillByte(0);
								request = asTransferFileRequest.AddDataTag(2, ContentAlignment.Align40);//file info
								PromptResult result = PromptResult.Yes;
								
								if (internalRes.Continue)
								{
									request.Write(BuildCRCSum((ulong)_file.Length));
									request.Write((uint)_file.Length);
								}
								else
								{
									if (_file.Length > 0)
									{
										// Asks before discarding local content, and only when the
										// stream is not empty.
										string promptMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OverrideFile"), _dfi.Name);
										result = APEnvironment.MessageService.Prompt(promptMessage, PromptChoice.YesNo, PromptResult.Yes, "PromptOverrideFile");
									}
									if (result == PromptResult.Yes)
									{
										try
										{
											// Truncates the stream only when it allows writing and
											// seeking. A failure is ignored.
											if (_file.Length > 0 && _file.CanWrite && _file.CanSeek)
											{
												_file.SetLength(0);
											}
										}
										catch{ }//Won't kill downloading if file already opened in other application
										// A restart sends a CRC of 0 and a size of 0.
										request.Write((uint)0);
										request.Write((uint)0);
									}
								}
								if (result == PromptResult.Yes)
								{
									// The start reply is handled by CBExcecuteStart.
									IAsyncResult asyncResultStartTransfer = _device.BeginExecuteService(asTransferFileRequest, CBExcecuteStart, internalRes);
									if (asyncResultStartTransfer.CompletedSynchronously)
									{
										CBExcecuteStart(asyncResultStartTransfer);
									}
								}
								else
								{
									// The user declined to overwrite. The handler completes with
									// no exception, so EndUpload returns normally and nothing is
									// transferred.
									internalRes.Complete();
								}
							}
							else
							{
								// Nothing needs to be transferred. AlreadyUpToDate now reports
								// true.
								_alreadyUpToDate = true;
								internalRes.Complete();
							}
						}
						else
						{
							internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileNotValid"));
							internalRes.Complete();
						}
					}
					else
					{
						internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileNotValid"));
						internalRes.Complete();
					}
				}
			}
			catch (Exception ex)
			{
				internalRes.Exception = ex;
				internalRes.Complete();
			}
		}

		/// <summary>
		/// Handles the reply to service 8/5 or 8/6. The reply must be tag 132. If the transfer can
		/// start, it sends the first read request.
		/// </summary>
		private void CBExcecuteStart(IAsyncResult result)
		{
			int status = 0x00;
			UploadAsyncHandler internalRes = result.AsyncState as UploadAsyncHandler;
			try
			{
				foreach (IServiceTagReader dataNodes in _device.EndExecuteService(result))
				{
					if (dataNodes.TagId == 132)
					{
						foreach (IServiceTagReader dataNode in dataNodes)
						{
							switch (dataNode.TagId)
							{
								case 1:
									_dfi.Name = dataNode.ReadString(Encoding.Default);
									break;
								case 2:
									uint uCRCSum = dataNode.ReadUInt();
									// Keeps a CRC already learned from service 8/1 and takes this
									// one only if none was stored. The size is always overwritten.
									if (_dfi.CRCCheckSum == 0)
									{
										_dfi.CRCCheckSum = uCRCSum;
									}
									_dfi.Size = dataNode.ReadUInt();
									break;
								case 3:
									// The session ID sent here identifies the transfer in every
									// later read, finish and cancel request.
									_dfi.SessionID = dataNode.ReadUInt();
									break;
								case 8:
									status = dataNode.ReadUShort();
									break;
								default:
									dataNode.ReadBytes();
									break;
							}
						}
					}
					else
					{
						internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError"));
						internalRes.Complete();
						status = 14;
					}
				}
				if (internalRes.Cancel)
				{
					internalRes.Exception = new Exception("Upload has been canceled");
					internalRes.Complete();
				}
				else
				{
					if (status == 0x00)
					{
						IAsyncResult result1 = null;

						uint uBytes = 0;
						try
						{
							ITaggedServiceWriter asReadFile = _device.CreateService(8, 7);
							IDataNodeWriter filesystem = asReadFile.AddDataTag(5, ContentAlignment.Align40);
							filesystem.Write(_dfi.SessionID);
							// The first read request sends 0 after the session ID.
							filesystem.Write(uBytes);
							internalRes.Progress = UploadProgress.UPLOADING_FILE;
							result1 = _device.BeginExecuteService(asReadFile, new AsyncCallback(CBExecuteUpload), internalRes);
							internalRes.UploadAsyncResult = result1;
							if (result1.CompletedSynchronously)
							{
								CBExecuteUpload(result1);
							}
						}
						catch (Exception ex)
						{
							internalRes.Exception = ex;
							internalRes.Complete();
						}
					}
					else
					{
						// Each known non-zero status is turned into its own error message, and any
						// other code gets the general file-transfer error.
						string strError = "";
						switch (status)
						{
							case 1: 
								strError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFile");
								break;
							case 14: 
								strError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError");
								break;
							case 18: 
								strError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrFileTransferDuplicate");
								break;
							case 13: 
							{
								strError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrInvalidResultPackage");
								break;
							}
							case 2048: 
								strError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError");
								break;
							case 2049: 
								strError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError");
								break;
							default: 
								strError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileTransferError");
								break;
						}
						internalRes.Exception = new Exception(strError);
						internalRes.Complete();
					}
				}
			}
			catch (Exception ex)
			{
				internalRes.Exception = ex;
				internalRes.Complete();
			}
		}
		
		private void CBExecuteEnd(IAsyncResult result)
		{
			// Handles the reply to service 8/8. The transfer succeeds only if the device's final
			// size and CRC match the whole local stream.
			UploadAsyncHandler internalRes = result.AsyncState as UploadAsyncHandler;		
			try
			{
				foreach (IServiceTagReader tags in _device.EndExecuteService(result))
				{
					if (tags.TagId == 7)
					{
						// Tag 7 carries a status word. A non-zero value records an error but does
						// not stop the loop.
						ushort u16stat = tags.ReadUShort();
						if (u16stat != 0)
						{
							switch (u16stat)
							{
								case 2048:
									internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError"));
									break;
								case 2049:
									internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError"));
									break;
								default:
									internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileTransferError"));
									break;
							}
						}
					}
					else if (tags.TagId == 2)
					{
						// Tag 2 replaces the stored CRC and size with the device's final values,
						// which the check below uses.
						_dfi.CRCCheckSum = tags.ReadUInt();
						_dfi.Size = tags.ReadUInt();
					}
					if (internalRes.Cancel)
					{
						internalRes.Exception = new Exception("Upload has been canceled");
						internalRes.Complete();
					}
				}
				// The stream's CRC is computed again from its start. On a mismatch the error
				// replaces any earlier exception with FileCRCError.
				if ((long)_dfi.Size != _file.Length || _dfi.CRCCheckSum != BuildCRCSum((ulong)_file.Length))
				{
					internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError"));
				}
				internalRes.Complete();
			}
			catch (Exception ex)
			{
				internalRes.Exception = ex;
				internalRes.Complete();
			}
		}
		
		/// <summary>
		/// Handles one read reply: it writes the block to the stream, then either asks for the next
		/// block or, after the last one, sends the finish request.
		/// </summary>
		private void CBExecuteUpload(IAsyncResult result)
		{
			uint uMax = 0;
			bool bFinished = false;
			byte[] receivedByte=new byte[1];
			uint bytesReceived = 0;
			UploadAsyncHandler internalRes = result.AsyncState as UploadAsyncHandler;
			try
			{
				// Progress totals come from the size the device reported during the start step.
				internalRes.Size = _dfi.Size;
				foreach (IServiceTagReader dataNodes in _device.EndExecuteService(result))
				{
					// Tags 5 and 7 both carry block data, and tag 7 also marks it as the last
					// block. Tag 6 gives how many of those bytes are valid.
					if (dataNodes.TagId == 5 || dataNodes.TagId == 7)
					{
						receivedByte = dataNodes.ReadBytes();
						if (dataNodes.TagId == 7)
						{
							bFinished = true;
						}
					}
					else if (dataNodes.TagId == 6)
					{
						bytesReceived = dataNodes.ReadUInt();
					}
					else
					{
						// Any other tag ends the loop. Tag 8 is reported as a transfer error and
						// anything else as a wrong answer.
						bFinished = true;
						if (dataNodes.TagId == 8)
						{
							internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileTransferError"));
						}
						else
						{
							internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongAnswer"));
						}
					}
				}
				if (internalRes.Cancel)
				{
					internalRes.Exception = new Exception("Upload has been canceled");
					internalRes.Complete();
				}
				else
				{
					internalRes.Bytes = bytesReceived;
					// Writes only the valid byte count from tag 6, so a reply without tag 6 writes
					// nothing.
					_file.Write(receivedByte, 0, (int)bytesReceived);
					// Position feeds GetProgress. Because it is the stream position, a resumed
					// transfer counts the bytes that were already there.
					internalRes.Position = (ulong)_file.Position;
					if (!bFinished)
					{
						ITaggedServiceWriter asReadFile = _device.CreateService(8, 7);
						IDataNodeWriter filesystem = asReadFile.AddDataTag(5, ContentAlignment.Align40);
						filesystem.Write(_dfi.SessionID);
						// Later read requests send uMax, which stays 0, after the session ID.
						filesystem.Write(uMax);
						IAsyncResult rUploadNext = _device.BeginExecuteService(asReadFile, new AsyncCallback(CBExecuteUpload), internalRes);
						if (rUploadNext.CompletedSynchronously)
						{
							CBExecuteUpload(rUploadNext);
						}
					}
					else//download finished
					{
						// Service 8/8 closes the session with the name and the CRC and size the
						// device reported. The result goes to CBExecuteEnd.
						ITaggedServiceWriter asTransferFinish = _device.CreateService(8, 8);
						IDataNodeWriter filestat = asTransferFinish.AddDataTag(7, ContentAlignment.Align40);
						filestat.Write(_dfi.SessionID);
						filestat.Write(_stRuntimeFileName, Encoding.Default);
						filestat.AlignWithFillByte(0);
						IDataNodeWriter fileinfo = asTransferFinish.AddDataTag(2, ContentAlignment.Align40);
						fileinfo.Write(_dfi.CRCCheckSum);
						fileinfo.Write(_dfi.Size);
						IAsyncResult rTransferFinished = _device.BeginExecuteService(asTransferFinish, new AsyncCallback(CBExecuteEnd), internalRes);
						if (rTransferFinished.CompletedSynchronously)
						{
							CBExecuteEnd(rTransferFinished);
						}
					}
				}
			}
			catch
			{
				// Any failure in this step, whether in communication or in writing to the stream,
				// is reported as DownloadFailed and the original exception is lost.
				internalRes.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DownloadFailed"));
				internalRes.Complete();
			}
		}
		#region BuildCRCSum
			/// <summary>
			/// Computes the CRC of the first ulSize bytes of _file from its start, in 256-byte
			/// blocks. It moves the stream position to where reading stops.
			/// </summary>
			private uint BuildCRCSum(ulong ulSize)
			{
				CRCSum crc = new CRCSum();
				const int nBUFSIZE = 256;
				byte[] buf = new byte[nBUFSIZE];
				// For example, ulSize 600 gives 2 full blocks (512 bytes) here and a remainder of
				// 88 bytes, which is passed to CRC32Finish.
				int iter = (int)(ulSize / nBUFSIZE);
				_file.Position = 0;
				for (int i = 0; i < iter; ++i)
				{
					_file.Read(buf, 0, nBUFSIZE);
					crc.CRC32Update(buf, nBUFSIZE);
				}
				int remaining = (int)ulSize % nBUFSIZE;
				_file.Read(buf, 0, remaining);
				return crc.CRC32Finish(buf, remaining);
			}
			#endregion


		/// <summary>
		/// To cancel the process this method annouce the process to the Controller in the first by
		/// </summary>
		/// <param name="result">The upload to cancel.</param>
		public void CancelUpload(IAsyncResult result)
		{		
			// Every failure in this method is swallowed, so cancelling never throws.
			try
			{
				UploadAsyncHandler asUpload = (UploadAsyncHandler) result;
				// Service 8/9 tells the device to abort the session. The Cancel flag makes the
				// next callback in the chain stop with a "canceled" error.
				ITaggedServiceWriter asTransferFinish = _device.CreateService(8, 9);
				(result as UploadAsyncHandler).Cancel = true;
			
				IDataNodeWriter filestat = asTransferFinish.AddDataTag(7, ContentAlignment.Align40);
				filestat.Write(_dfi.SessionID);
				filestat.Write(_stRuntimeFileName,Encoding.Default);
				filestat.AlignWithFillByte(0);
			
				// Runs synchronously, so the device has been told before the handler is completed.
				_device.ExecuteService(asTransferFinish);		
				// Signals waiters here in case no callback is pending to do it. A callback may
				// still complete the handler again later.
				if (!asUpload.IsCompleted)
				{
					asUpload.Complete();
				}
			}
			catch{}
		}
		#endregion
		#endregion

		#region IFileUpload3 Members

		/// <summary>
		/// Meaningful only after the upload has ended. False if the transfer ran or failed.
		/// </summary>
		public bool AlreadyUpToDate
		{
			get { return _alreadyUpToDate; }
		}

		#endregion

		#region ICheckedFileTransfer Members

		/// <summary>
		/// Must be called before BeginUpload to skip the device support check.
		/// </summary>
		public void DisableCheckedFileTransfer()
		{
			_bCheckedFileTransfer = false;
		}

		#endregion
	}
}
