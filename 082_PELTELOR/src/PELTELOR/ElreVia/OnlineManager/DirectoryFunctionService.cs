using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Service which handles directories at the device.
	/// </summary>
	public class DirectoryFunctionService : IDirectoryFunctionService3
	{
		bool _bWasAlreadyConnected;
		IOnlineDevice3 _onlineDevice;

		/// <summary>
		/// Constructor for class DirectoryFunctionService.
		/// </summary>
		/// <param name="onlineDevice">Reference to the online driver interface of the device (needed for
		/// function calls).</param>
		public DirectoryFunctionService(IOnlineDevice3 onlineDevice)
		{
			_onlineDevice = onlineDevice;
		}

		#region IDirectoryFunctionService Members

		/// <summary>
		/// Start getting the directory infos of the device via Asynchronous Function Calling.
		/// </summary>
		/// <param name="callback">Callback function called when the the operation has finished.</param>
		/// <param name="state">State context for operation, optional.</param>
		/// <param name="path">Path to get the informations for.</param>
		/// <param name="bWasAlreadyConnected">true, if the connection existed before the file transfer.
		/// false if the connection is temporary only for the file transfer.</param>
		/// <returns>Async Result</returns>
		public IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object state, string path, bool bWasAlreadyConnected)
		{
			// The request is service group 0x08, service 12, with the path in data tag 11 padded
			// to the Align40 boundary with zero bytes. A reply with error 27 is followed by
			// further requests from ReadDirInfoCallback on the same handler, so the handler
			// returned here is signalled only after the last bunch.
			ITaggedServiceWriter writer = null;
			IAsyncResult asyncRes = null;

			// Stored on the instance, so a later call overwrites the value given by an earlier
			// one.
			_bWasAlreadyConnected = bWasAlreadyConnected;
			FunctionServiceAsyncHandler fsah = new FunctionServiceAsyncHandler(path, callback, state);
			try
			{
				// the request the dir infos of the passed path
				writer = _onlineDevice.CreateService(0x000000008, 12);
				IDataNodeWriter node = writer.AddDataTag(11, ContentAlignment.Align40);
				node.Write(path, System.Text.Encoding.Default);
				node.AlignWithFillByte(0x00);
				asyncRes = _onlineDevice.BeginExecuteService(writer, new AsyncCallback(ReadDirInfoCallback), fsah);
				
				// On synchronous completion the callback runs on this thread, before the handler
				// is returned to the caller.
				if (asyncRes.CompletedSynchronously)
				{
					fsah.SetCompletedSynchronously = true;
					ReadDirInfoCallback(asyncRes);
				}
			}
			catch (Exception ex)
			{
				fsah.Exception = ex;
				fsah.Complete();
			}
			return fsah;
		}

		/// <summary>
		/// Cancel async operation.
		/// </summary>
		/// <param name="result">AsyncResult to cancel</param>
		public void CancelGetDirectoryInfo(IAsyncResult result)
		{
		}
		
		/// <summary>
		/// Finish the getting of the directory infos of the device.
		/// </summary>
		/// <param name="result">Async Result of function public IAsyncResult BeginGetDirectoryInfo called before.</param>
		/// <returns>Directory infos of the requested path.</returns>
		public IDirInfo[] EndGetDirectoryInfo(IAsyncResult result)
		{
			// Waits for the final bunch, rethrows a device error turned into an exception, then
			// closes the wait handle. Closing it means each handler can be ended only once.
			if (result == null)
				throw new ArgumentNullException(string.Format("result==null", new object[0]));
			FunctionServiceAsyncHandler fsah = result as FunctionServiceAsyncHandler;
			if (fsah == null)
				throw new ArgumentException(string.Format("result", new object[0]));
			fsah.AsyncWaitHandle.WaitOne();
			if (fsah.Exception != null)
				throw fsah.Exception;
			fsah.Validate();
			fsah.Dispose();
			// Holds the entries of all bunches in the order received. It is null if no reply was
			// parsed.
			return fsah._dir;
		}
		#endregion

		#region internal helper class FunctionServiceAsyncHandler
		/// <summary>
		/// The IAsyncResult shared by all operations of this service. It carries the path, the
		/// collected directory entries, the device error code and any exception to rethrow in the
		/// End methods. The wait handle is a ManualResetEvent, so once set it stays signalled for
		/// every later waiter.
		/// </summary>
		class FunctionServiceAsyncHandler : IAsyncResult
		{
			internal DirInfo[]		_dir = null;
			private int				_nError = 0;
			internal readonly string _strPath;
			private bool			_bErrorDirectory;
			private AsyncCallback	_callback;
			private Object			_state;
			private bool			_bCompletedSynchronously;
			private Exception		_ex;
			private System.Threading.ManualResetEvent _waitHandle;
			
			public FunctionServiceAsyncHandler(string path, AsyncCallback callback, Object state)
			{
				_callback = callback;
				_state = state;
				_strPath = path;
				_waitHandle = new System.Threading.ManualResetEvent(false);
			}

			public string Path
			{
				get	{ return _strPath; }
			}

			public bool SetErrorDir
			{
				set	{ _bErrorDirectory = value; }
			}

			public int Error
			{
				get	{ return _nError; }
				set	{ _nError = value; }
			}

			public Exception Exception
			{
				get	{ return _ex; }
				set	{ _ex = value; }
			}

			/// <summary>
			/// Only records the flag. The wait handle is signalled by Complete.
			/// </summary>
			public bool SetCompletedSynchronously
			{
				set { _bCompletedSynchronously = value; }
			}

			/// <summary>
			/// The handle is set before the callback runs, so a callback that calls an End method
			/// does not block on its own handler. Exceptions thrown by the callback are swallowed
			/// and never reach the device thread.
			/// </summary>
			public void Complete()
			{
				try
				{
                    _waitHandle.Set();
					if (_callback != null)
						_callback(this);
				}
				catch
				{
				}
			}

			/// <summary>
			/// Also drops the state and callback references. After this, Validate throws, and
			/// AsyncWaitHandle and IsCompleted no longer have a handle to use.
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
				if (_waitHandle == null)
					throw new InvalidOperationException();
			}

			public Object AsyncState
			{
				get	{ return _state; }
			}

			public bool CompletedSynchronously 
			{
				get { return _bCompletedSynchronously; }
			}

			public System.Threading.ManualResetEvent AsyncWaitHandle
			{
				get	{ return _waitHandle; }
			}

            System.Threading.WaitHandle System.IAsyncResult.AsyncWaitHandle
            {
                get { return AsyncWaitHandle; }
            }
	
			/// <summary>
			/// Polls with a zero timeout, so it never blocks.
			/// </summary>
			public bool IsCompleted
			{
				get	{ return _waitHandle.WaitOne(0 , false); }
			}
		}
		#endregion

		 /// <summary>
		 /// Callback for receiving async data of directory infos
		 /// </summary>
		 /// <param name="asRes">IAsyncResult</param>
		private void ReadDirInfoCallback(IAsyncResult asRes)
		{
			// Parses one reply bunch. Each child of tag 141 holds one directory entry made of
			// nested tags. Tag 14 is the name. Tag 15 holds five uints in order: creation, last
			// access, last modification, size and flag. Tag 17 holds additional flags. Tag 31 is
			// the continuation index for the next bunch. Tag 8 is the error code.
			LList<DirInfo> dirList = new LList<DirInfo>();
			DirInfo dirInfo = new DirInfo();
			FunctionServiceAsyncHandler fsah = asRes.AsyncState as FunctionServiceAsyncHandler;
			System.Diagnostics.Debug.Assert(fsah != null);
			
			try
			{
				uint	uiDirIndex = 0;

				// result of dir info package
				IServiceReader reader = _onlineDevice.EndExecuteService(asRes);
				// Reset to true by a name or a time block and set to false by a continuation index
				// or an error code. A child whose last such tag is 31 or 8 is therefore not added
				// as an entry.
				bool bNewDirInfo = true;
				foreach (IServiceTagReader tr in reader)
				{
					if (tr.TagId == 141)
					{
						foreach ( IServiceTagReader trChild in tr )
						{
							foreach ( IServiceTagReader trChildChild in trChild )
							{
								switch (trChildChild.TagId)
								{
									case 14:
										bNewDirInfo = true;
										dirInfo.Name = trChildChild.ReadString(Encoding.Default);
										break;
									
									case 15:
										bNewDirInfo = true;
										dirInfo.setCreation(trChildChild.ReadUInt());
										dirInfo.setLastAccess(trChildChild.ReadUInt());
										dirInfo.setLastModification(trChildChild.ReadUInt());
										dirInfo.Size = trChildChild.ReadUInt();
										dirInfo.Flag = trChildChild.ReadUInt();
										break;
									
									case 31:
										uiDirIndex = trChildChild.ReadUInt();
										bNewDirInfo = false;
										break;
									    
									case 17:
										dirInfo.AdditionalDirInfoFlags = (AdditionalDirInfo)(int)trChildChild.ReadUInt();
										break;

									case 8:
										fsah.Error = trChildChild.ReadUShort();
										bNewDirInfo = false;
										break;
								}
								// Consumes whatever the case did not read, so the reader stays
								// positioned on the next tag whatever the tag was.
								trChildChild.ReadBytes();
							}
							if (bNewDirInfo)
                                dirList.Add(dirInfo);
							// A fresh object for every child, so entries already added are not
							// overwritten by the next child.
							dirInfo = new DirInfo();
						}
					}
					else if (tr.TagId == 65407)
                        fsah.Error = tr.ReadShort();
				}
				
					// add the currently read directories
					if (fsah._dir == null || fsah._dir.Length == 0)
					{
						fsah._dir = new DirInfo[dirList.Count];
						dirList.CopyTo(fsah._dir);
					}
					else
					{
						// Earlier bunches go in front so the final array keeps device order. For
						// example, 3 entries from the first bunch plus 2 from this one give an
						// array of 5, with the older 3 first.
						dirList.InsertRange(0, fsah._dir);
	                    int nCount = dirList.Count;
						fsah._dir = new DirInfo[nCount];
						dirList.CopyTo(fsah._dir);
					}

					// request the next bunch of directories
					if (fsah.Error == 27)
					{
						try
						{
							ITaggedServiceWriter writerNextBunch = _onlineDevice.CreateService(0x000000008, 12);
							IDataNodeWriter writerNode = writerNextBunch.AddDataTag(12, ContentAlignment.Align40);
							writerNode.Write(uiDirIndex);
							asRes = _onlineDevice.BeginExecuteService(writerNextBunch, new AsyncCallback(ReadDirInfoCallback), fsah);

							if (asRes.CompletedSynchronously)
							{
								fsah.SetCompletedSynchronously = true;
								ReadDirInfoCallback(asRes);
							}
						}
						catch (Exception ex)
						{
							fsah.Exception = ex;
							fsah.Complete();
						}
						return;
					}
				
					// Error 21 is treated like success. The entries collected so far are returned
					// without an exception.
					if (fsah.Error != 0 &&
	                    fsah.Error != 21)
					{
						string theErrorString = "";
						// Device codes map to localized text. Any code not listed falls back to
						// the generic directory-info message.
						switch (fsah.Error)
						{
	                        case 1:
								theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "InvalidFile");
								break;
	                        case 2048: // FileSizeError
								theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "FileSizeError");
								break;
	                        case 2049: // FileCRCError
								theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "FileCRCError");
								break;
	                        case 770: // ErrCmdGroupNotFound
								theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "ErrCmdGroupNotFound");
								break;
	                        case 14: // CommunicationError
								theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "CommunicationError");
								break;
	                        case 18: // ErrFileTransferDuplicate
								theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "ErrFileTransferDuplicate");
								break;
	                        case 13: // ErrInvalidResultPackage
								theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "ErrInvalidResultPackage");
								break;
							default:
								theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "DirectoryInfoFailed");
								break;
						}
						fsah.Exception = new Exception(theErrorString);
					}
					fsah.Complete();
			}
			catch (Exception ex)
			{
				// A parse failure records the exception, so the End method rethrows it.
				fsah.SetErrorDir = true;
				fsah.Exception = ex;
				fsah.Complete();
			}
		}

		#region IDirectoryFunctionService Members
		/// <summary>
		/// Start renaming the file respectively the directory (this operation is not supported).
		/// </summary>
		/// <param name="callback">Callback function called when the the operation has finished.</param>
		/// <param name="state">State context for operation, optional.</param>
		/// <param name="fileNameNew">New name for the file respectively directory.</param>
		/// <param name="fileNameOld">Old name of the file respectively directory.</param>
		/// <returns>Async Result.</returns>
		public IAsyncResult BeginRename(IAsyncResult callback, object state, String fileNameNew, String fileNameOld)
		{
			throw new InvalidOperationException("This operation is not supported. Please use BeginRenameFile or BeginRenameDir instead");        
		}

		/// <summary>
		/// Ends the rename (this operation is not supported).
		/// </summary>
		/// <param name="result">Result of async BeginRename call to be completed.</param>
		public void EndRename(IAsyncResult result)
		{
			throw new InvalidOperationException("This operation is not supported. Please use EndRenameFile or EndRenameDir instead");        
		}

		/// <summary>
		/// Start deleting the file at the device.
		/// </summary>
		/// <param name="callback">Callback function called when the the operation has finished.</param>
		/// <param name="state">State context for operation, optional.</param>
		/// <param name="fileName">Name of file to be deleted.</param>
		/// <returns>Async Result.</returns>
		public IAsyncResult BeginDeleteFile(AsyncCallback callback, object state, String fileName)
		{
			ITaggedServiceWriter writer = null;
			IAsyncResult asyncRes = null;

			FunctionServiceAsyncHandler fsah = new FunctionServiceAsyncHandler(fileName, callback, state);
			try
			{
				writer = _onlineDevice.CreateService(0x000000008, 14);
				IDataNodeWriter node = writer.AddDataTag(1, ContentAlignment.Align40);
				node.Write(fileName, System.Text.Encoding.Default);
				node.AlignWithFillByte(0x00);
				asyncRes = _onlineDevice.BeginExecuteService(writer, new AsyncCallback(CBExecuteDelete), fsah);

				if (asyncRes.CompletedSynchronously)
					CBExecuteDelete(asyncRes);				
			}
			catch (Exception ex)
			{
				fsah.Exception = ex;
				fsah.Complete();
			}
			return fsah;
		}

		/// <summary>
		/// Shared by file delete and directory delete. A status read from a later top-level tag
		/// overwrites an earlier one, so the last status read decides. Inside tag 141, break leaves
		/// only the innermost loop, at the first tag 8 of each child.
		/// </summary>
		private void CBExecuteDelete(IAsyncResult result)
		{
			FunctionServiceAsyncHandler fsah = result.AsyncState as FunctionServiceAsyncHandler;
			int nStatus = 0;
			try
			{
				foreach (IServiceTagReader reader in _onlineDevice.EndExecuteService(result))
				{
					if (reader.TagId == 141)
					{
						foreach (IServiceTagReader trChild in reader )
						{
							foreach (IServiceTagReader trChildChild in trChild)
							{
									if (trChildChild.TagId == 8)
									{
										nStatus = trChildChild.ReadUShort();
										break;
									}
									trChildChild.ReadBytes();
							}
						}
						continue;
					}

					// Any top-level tag other than 141 is read directly as a ushort status.
					nStatus = reader.ReadUShort();
				}

				// Zero means success. Other codes become an exception that EndDeleteFile or
				// EndDeleteDir rethrows.
				if (nStatus != 0)
				{
					string theErrorString = "";
					switch (nStatus)
					{
						case 1:
							theErrorString = Strings.FileOperationFailed;
							break;
						case 2048: // FileSizeError
							theErrorString = Strings.FileSizeError;
							break;
						case 2049: // FileCRCError
							theErrorString = Strings.FileCRCError;
							break;
						case 14: // CommunicationError
							theErrorString = Strings.CommunicationError;
							break;
						case 18: // ErrFileTransferDuplicate
							theErrorString = Strings.ErrFileTransferDuplicate;
							break;
						case 13: // ErrInvalidResultPackage
							theErrorString = Strings.ErrInvalidResultPackage;
							break;
						default:
							theErrorString = Strings.FileOperationFailed;
							break;
					}
					fsah.Exception = new Exception(theErrorString);
				}
			}
			catch (Exception ex)
			{
				fsah.Exception = ex;
			}
			// Always signals, on success, on a device error code and on an exception.
			fsah.Complete();
		}

		/// <summary>
		/// Ends the deleting of the file.
		/// </summary>
		/// <param name="result">Async Result of function public IAsyncResult BeginDeleteFile called before.</param>
		public void EndDeleteFile(IAsyncResult result)
		{
      if (result == null)
        throw new ArgumentNullException("result");

			FunctionServiceAsyncHandler fsah = result as FunctionServiceAsyncHandler;
			if (fsah == null)
				throw new ArgumentException("", "result");

			fsah.AsyncWaitHandle.WaitOne();
			if (fsah.Exception != null)
				throw fsah.Exception;

			fsah.Validate();
			fsah.Dispose();
		}

		/// <summary>
		/// Start deleting the directory at the device.
		/// </summary>
		/// <param name="callback">Callback function called when the the operation has finished.</param>
		/// <param name="state">State context for operation, optional.</param>
		/// <param name="dirName">Name of directory to be deleted.</param>
		/// <returns>Async Result.</returns>
		public IAsyncResult BeginDeleteDir(AsyncCallback callback, object state, String dirName)
		{
			ITaggedServiceWriter writer = null;
			IAsyncResult asyncRes = null;

			FunctionServiceAsyncHandler fsah = new FunctionServiceAsyncHandler(dirName, callback, state);
			try
			{
				// Directory delete uses service 17 with the name in tag 11. File delete uses
				// service 14 with tag 1. Both share the same result parser.
				writer = _onlineDevice.CreateService(0x000000008, 17);
				IDataNodeWriter node = writer.AddDataTag(11, ContentAlignment.Align40);
				node.Write(dirName, System.Text.Encoding.Default);
				node.AlignWithFillByte(0x00);
				asyncRes = _onlineDevice.BeginExecuteService(writer, new AsyncCallback(CBExecuteDelete), fsah);

				if (asyncRes.CompletedSynchronously)
					CBExecuteDelete(asyncRes);				
			}
			catch (Exception ex)
			{
				fsah.Exception = ex;
				fsah.Complete();
			}
			return fsah;
		}

		/// <summary>
		/// Ends the deleting of the directory.
		/// </summary>
		/// <param name="result">Async Result of function public IAsyncResult BeginDeleteDirectory called before.</param>
		public void EndDeleteDir(IAsyncResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");

			FunctionServiceAsyncHandler fsah = result as FunctionServiceAsyncHandler;
			if (fsah == null)
				throw new ArgumentException("", "result");

			fsah.AsyncWaitHandle.WaitOne();
			if (fsah.Exception != null)
				throw fsah.Exception;

			fsah.Validate();
			fsah.Dispose();
		}

		/// <summary>
		/// Start renaming of a directory.
		/// </summary>
		/// <param name="callback">Callback function called when the the operation has finished.</param>
		/// <param name="state">State context for operation, optional.</param>
		/// <param name="dirNameNew">New name for the directory.</param>
		/// <param name="dirNameOld">Old name of the directory to rename.</param>
		/// <returns>Async Result.</returns>
		public IAsyncResult BeginRenameDir(AsyncCallback callback, object state, String dirNameNew, String dirNameOld)
		{
			ITaggedServiceWriter writer = null;
			IAsyncResult asyncRes = null;
			IDataNodeWriter node;

			FunctionServiceAsyncHandler fsah = new FunctionServiceAsyncHandler(dirNameOld, callback, state);
			try
			{
				// The old name must be written before the new one. Both go in tag 11, so only
				// their order tells them apart.
				writer = _onlineDevice.CreateService(0x000000008, 18);
				node = writer.AddDataTag(11, ContentAlignment.Align40);
				node.Write(dirNameOld, System.Text.Encoding.Default);
				node.AlignWithFillByte(0x00);
				node = writer.AddDataTag(11, ContentAlignment.Align40);
				node.Write(dirNameNew, System.Text.Encoding.Default);
				node.AlignWithFillByte(0x00);
				asyncRes = _onlineDevice.BeginExecuteService(writer, new AsyncCallback(CBExecuteRenameDir), fsah);

				if (asyncRes.CompletedSynchronously)
					CBExecuteRenameDir(asyncRes);				
			}
			catch (Exception ex)
			{
				fsah.Exception = ex;
				fsah.Complete();
			}
			return fsah;
		}

		/// <summary>
		/// Result of renaming a directory.
		/// </summary>
		/// <param name="result">Result of renaming directory.</param>
		public void CBExecuteRenameDir(IAsyncResult result)
		{
			FunctionServiceAsyncHandler fsah = result.AsyncState as FunctionServiceAsyncHandler;
			int nStatus = 0;
			try
			{
				foreach (IServiceTagReader reader in _onlineDevice.EndExecuteService(result))
				{
					// Same status layout as in CBExecuteDelete: a nested tag 8 inside tag 141, or
					// a bare status tag at top level.
					if (reader.TagId == 141)
					{
						foreach (IServiceTagReader trChild in reader )
						{
							foreach (IServiceTagReader trChildChild in trChild)
							{
								if (trChildChild.TagId == 8)
								{
									nStatus = trChildChild.ReadUShort();
									break;
								}
								trChildChild.ReadBytes();
							}
						}
						continue;
					}

					nStatus = reader.ReadUShort();					
				}

				if (nStatus != 0)
				{
					string theErrorString = "";
					switch (nStatus)
					{
							case 1:
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "InvalidFile");
							break;
                        case 2048: // FileSizeError
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "FileSizeError");
							break;
                        case 2049: // FileCRCError
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "FileCRCError");
							break;
                        case 14: // CommunicationError
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "CommunicationError");
							break;
                        case 18: // ErrFileTransferDuplicate
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "ErrFileTransferDuplicate");
							break;
                        case 13: // ErrInvalidResultPackage
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "ErrInvalidResultPackage");
							break;
						default:
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "RenameFailed");
							break;
					}
					fsah.Exception = new Exception(theErrorString);
				}
			}
			catch (Exception ex)
			{
				fsah.Exception = ex;
			}
			fsah.Complete();
		}

		/// <summary>
		/// Ends the renaming of the device path.
		/// </summary>
		/// <param name="result">Async Result of function public IAsyncResult BeginRename called before.</param>
		public void EndRenameDir(IAsyncResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");

			FunctionServiceAsyncHandler fsah = result as FunctionServiceAsyncHandler;
			if (fsah == null)
				throw new ArgumentException("", "result");

			fsah.AsyncWaitHandle.WaitOne();
			if (fsah.Exception != null)
				throw fsah.Exception;

			fsah.Validate();
			fsah.Dispose();
		}

		/// <summary>
		/// Create directory in the device.
		/// </summary>
		/// <param name="stDirName">The name of the directory to be created.</param>
		public void CreateDirectory(String stDirName)
		{
			// Runs synchronously on the calling thread. A nonzero status from the last data tag
			// becomes an exception. A user cancellation returns silently, so the caller cannot
			// tell it from success.
			ITaggedServiceWriter writer = null;
			int nStatus = 0;
			try
			{
				writer = _onlineDevice.CreateService(0x000000008, 16);
				IDataNodeWriter node = writer.AddDataTag(11, ContentAlignment.Align40);
				node.Write(stDirName, System.Text.Encoding.Default);
				node.AlignWithFillByte(0x00);
				IServiceReader reader = _onlineDevice.ExecuteService(writer);
				foreach (IServiceTagReader trChild in reader)
				{
					if (trChild.IsDataTag)
						nStatus = trChild.ReadShort();
				}
			
				if (nStatus != 0)
				{
					string theErrorString = "";
					switch (nStatus)
					{
						case 1:
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "InvalidFile");
							break;
                        case 2048: // FileSizeError
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "FileSizeError");
							break;
                        case 2049: // FileCRCError
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "FileCRCError");
							break;
                        case 14: // CommunicationError
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "CommunicationError");
							break;
                        case 18: // ErrFileTransferDuplicate
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "ErrFileTransferDuplicate");
							break;
                        case 13: // ErrInvalidResultPackage
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "ErrInvalidResultPackage");
							break;
						default:
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "CreateDirectoryFailed");
							break;
					}
					throw new Exception(theErrorString);
				}
			}
			catch (CancelledByUserException)
			{
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception e)
			{
				// Rethrowing with throw e resets the stack trace to this method.
				throw e;
			}
		}

		/// <summary>
		/// Start renaming of a file.
		/// </summary>
		/// <param name="callback">Callback function called when the the operation has finished.</param>
		/// <param name="state">State context for operation, optional.</param>
		/// <param name="fileNameNew">New name for the file.</param>
		/// <param name="fileNameOld">Old name of the file to rename.</param>
		/// <returns>Async Result</returns>
		public IAsyncResult BeginRenameFile(AsyncCallback callback, object state, String fileNameNew, String fileNameOld)
		{
			ITaggedServiceWriter writer = null;
			IAsyncResult asyncRes = null;
			IDataNodeWriter node;

			FunctionServiceAsyncHandler fsah = new FunctionServiceAsyncHandler(fileNameOld, callback, state);
			try
			{
				// File rename uses service 15 with both names in tag 1, old name first, unlike
				// directory rename, which uses service 18 and tag 11.
				writer = _onlineDevice.CreateService(0x000000008, 15);
				node = writer.AddDataTag(1, ContentAlignment.Align40);
				node.Write(fileNameOld, System.Text.Encoding.Default);
				node.AlignWithFillByte(0x00);
				node = writer.AddDataTag(1, ContentAlignment.Align40);
				node.Write(fileNameNew, System.Text.Encoding.Default);
				node.AlignWithFillByte(0x00);
				asyncRes = _onlineDevice.BeginExecuteService(writer, new AsyncCallback(CBExecuteRenameFile), fsah);

				if (asyncRes.CompletedSynchronously)
					CBExecuteRenameFile(asyncRes);				
			}
			catch (Exception ex)
			{
				fsah.Exception = ex;
				fsah.Complete();
			}
			return fsah;
		}

		/// <summary>
		/// Result of renaming a file.
		/// </summary>
		/// <param name="result">AsyncResult.</param>
		public void CBExecuteRenameFile(IAsyncResult result)
		{
			FunctionServiceAsyncHandler fsah = result.AsyncState as FunctionServiceAsyncHandler;
			int nStatus = 0;
			try
			{
				foreach (IServiceTagReader reader in _onlineDevice.EndExecuteService(result))
				{
					if (reader.TagId == 141)
					{
						foreach (IServiceTagReader trChild in reader )
						{
							foreach (IServiceTagReader trChildChild in trChild)
							{
								if (trChildChild.TagId == 8)
								{
									nStatus = trChildChild.ReadUShort();
									break;
								}
								trChildChild.ReadBytes();
							}
						}
						continue;
					}

					nStatus = reader.ReadUShort();					
				}

				if (nStatus != 0)
				{
					string theErrorString = "";
					switch (nStatus)
					{
						case 1:
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "InvalidFile");
							break;
                        case 2048: // FileSizeError
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "FileSizeError");
							break;
                        case 2049: // FileCRCError
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "FileCRCError");
							break;
                        case 14: // CommunicationError
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "CommunicationError");
							break;
                        case 18: // ErrFileTransferDuplicate
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "ErrFileTransferDuplicate");
							break;
                        case 13: // ErrInvalidResultPackage
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "ErrInvalidResultPackage");
							break;
						default:
							theErrorString = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.OnlineManager.Strings), "RenameFailed");
							break;
					}
					fsah.Exception = new Exception(theErrorString);
				}
			}
			catch (Exception ex)
			{
				fsah.Exception = ex;
			}
			fsah.Complete();
		}

		/// <summary>
		/// Ends the renaming of the device path.
		/// </summary>
		/// <param name="result">Async Result of function public IAsyncResult BeginRename called before.</param>
		public void EndRenameFile(IAsyncResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");

			FunctionServiceAsyncHandler fsah = result as FunctionServiceAsyncHandler;
			if (fsah == null)
				throw new ArgumentException("", "result");

			fsah.AsyncWaitHandle.WaitOne();
			if (fsah.Exception != null)
				throw fsah.Exception;

			fsah.Validate();
			fsah.Dispose();
		}

		/// <summary>
		/// Determining the free disk space is not supported; no value is delivered.
		/// </summary>
		/// <param name="stDirectory">Directory where the target file system will placed (Not used).</param>
		/// <param name="uiFreeBytes">Always 0.</param>
		/// <returns>Always false.</returns>
		public Boolean GetFreeDiskSpace(string stDirectory, out ulong uiFreeBytes)
		{
			// Always returns false with zero bytes, so callers must not read the out value as real
			// free space.
			uiFreeBytes = 0;
			return false;
		}
		#endregion IDirectoryFunctionService Members
    }
}
