/*
 * Reads raw bytes from one memory area of a logged-in online application and finds the address
 * where that area starts on the device. ReadArea fetches at most one block per call through
 * RawDataLoader and shrinks the block size after each failed read. That size lives in
 * _comBufferSize, so a reduction stays in force for every later call on the same instance.
 * ReadAreaAddress first asks the device through a tagged service and, if that fails, derives the
 * address from data segment variables of the reference compile context. The static helpers walk
 * the project tree to the owning device to get the runtime version, which decides whether the
 * service is tried at all.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
	// Loads an area in 1/10 steps of the com-buffer size and merges these parts to a complete area.
	// It is needed to use an influence of the com-buffer size as low as possible (smallest possible
	// value for the region size).
	internal class AreaDataLoader
	{
		#region fields

		readonly IOnlineApplication _onlApp;
		readonly int _pointerSize;
		/// <summary>
		/// Current block size for ReadArea. It starts at nine tenths of the device buffer and only
		/// ever shrinks, down to 0 after a lost connection.
		/// </summary>
		int _comBufferSize;
		/// <summary>
		/// One tenth of the device buffer. It is fixed at construction and subtracted from the
		/// block size after each failed read.
		/// </summary>
		readonly int _comBufSizeReduction;
		readonly int _areaIndex;

		#endregion

		/// <summary>
		/// Throws if the application is not logged in or if the device buffer is too small. With a
		/// buffer of 1000 bytes the reduction is 100 and the first block is 900. A buffer below 10
		/// gives a reduction of 0, which is rejected so that the retry loop cannot stall.
		/// </summary>
		internal AreaDataLoader(IOnlineApplication onlineApp, int pointerSize, int areaIndex)
		{
			_onlApp = onlineApp;
			if (!_onlApp.IsLoggedIn)
			{
				throw new InvalidOperationException(Strings.ApplicationNotLoggedIn);
			}

			_pointerSize = pointerSize;
			_areaIndex = areaIndex;
			_comBufferSize = (_onlApp.OnlineDevice as IOnlineDevice9).CommunicationBufferSize;
			if (_comBufferSize <= 0)
			{
				throw new InvalidOperationException(Strings.CommBufferSizeInvalid);
			}
			_comBufSizeReduction = _comBufferSize / 10;
			_comBufferSize -= _comBufSizeReduction;
			if (_comBufSizeReduction <= 0)
			{
				throw new InvalidOperationException(Strings.CommBufferSizeInvalid);
			}
		}

		/// <summary>
		/// Reads up to remainingSize bytes at offset in one request and reports the count through
		/// size. A result of size 0 means nothing usable was read. Callers advance by size and call
		/// again for the rest.
		/// </summary>
		internal byte[] ReadArea(int offset, int remainingSize, out int size)
		{
			size = 0;
			byte[] res = new byte[0];
			// With a reduction of 100, each failed read drops the block by 100, from 900 to 800
			// and so on. After nine failures it reaches 0, the loop ends and size is reported as
			// 0.
			while (_comBufferSize > 0)
			{
				try
				{
					size = System.Math.Min(remainingSize, _comBufferSize);
					res = RawDataLoader.LoadFromOnlineApplication(_onlApp, (ushort)_areaIndex, offset, size);
				}
				catch (LoadingRawDataException ex)		// CommBuffer too small
				{
					// An unhandled error is not caused by the block size, so retrying with a
					// smaller block would not help.
					if (ex.VarState == VarRefState.VARREFSTATE_UNHANDLED_ERROR)
					{
						break;			// Otherwise endless loop
					}
					_comBufferSize -= _comBufSizeReduction;
					continue;
				}
				catch (ConnectionLostException)
				{
					// Setting the size to 0 makes this call report size 0 and makes every later
					// call on this instance return an empty array without reading.
					_comBufferSize = 0;
				}
				break;
			}
			// This covers the case where the loop ran out of block size, or where the load broke
			// off before any bytes arrived.
			if (_comBufferSize <= 0 || res.Length == 0)
			{
				size = 0;
			}
			return res;
		}

		/// <summary>
		/// Returns 0 when neither the service nor the calculation yields an address, because the
		/// calculation resets the out value before it can fail.
		/// </summary>
		internal ulong ReadAreaAddress(int area)
		{
			ulong areaStartAddress = 0;

			if (!ReadAreaAddressFromService(area, out areaStartAddress))
			{
				TryCalculateAreaAddress(area, out areaStartAddress);
			}
			return areaStartAddress;
		}

		/// <summary>
		/// Walks up the parent chain from the given object, starting with its parent, and returns
		/// the first ancestor whose type implements IDeviceObject. Returns Guid.Empty when the root
		/// is reached without finding one.
		/// </summary>
		internal static Guid GetDeviceObjectGuid(int nProjectHandle, Guid applicationGuid)
		{
			IMetaObjectStub aplicationObj = APEnvironment.ObjectMgr.GetMetaObjectStub(
				nProjectHandle, applicationGuid);
			Debug.Assert(aplicationObj != null);

			while (aplicationObj.ParentObjectGuid != Guid.Empty)
			{
				aplicationObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, aplicationObj.ParentObjectGuid);
				Debug.Assert(aplicationObj != null);

				if (typeof(IDeviceObject).IsAssignableFrom(aplicationObj.ObjectType))
				{
					return aplicationObj.ObjectGuid;
				}
			}
			return Guid.Empty;
		}
		internal static Version GetRuntimeVersion(Guid appGuid)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return new Version(0, 0, 0, 0);

			Guid id = AreaDataLoader.GetDeviceObjectGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);

			IMetaObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, id);
			if (devObj == null)
			{
				return new Version(0, 0, 0, 0);
			}
			
			IDeviceObject devObject = devObj.Object as IDeviceObject;
			if (devObject == null)
			{
				return new Version(0, 0, 0, 0);
			}

			ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObject.DeviceIdentification);
			string stRuntimeVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings);
			try
			{
				return new Version(stRuntimeVersion);
			}
			catch
			{
			}
			return new Version(0, 0, 0, 0);
		}

		private bool ReadAreaAddressFromService(int area, out ulong areaStartAddress)
		{
			bool supported = true;
			areaStartAddress = 0;
			if(GetRuntimeVersion(_onlApp.ApplicationGuid) < new Version(3,5,5,0))
			{
				//service "getSegmentBaseAddress" available since Runtime 3.5.5.0
				return false;
			}
			try
			{
				IOnlineDevice device = this._onlApp.OnlineDevice;
				ITaggedServiceWriter tlw = device.CreateService(2L, 56);		// service
				tlw.AddDataTag(17, ContentAlignment.Align40).Write(_onlApp.ApplicationSessionId);		// AppSessionID
				tlw.AddDataTag(19, ContentAlignment.Align40).Write(area);		// area

				IServiceReader replies = device.ExecuteService(tlw);
				foreach (IServiceTagReader reply in replies)
				{
					if (reply.TagId == 20)		// Base address
					{
						// A pointer size of 4 reads a 32-bit address. Every other value reads 64
						// bits.
						if (this._pointerSize == 4)
							areaStartAddress = reply.ReadUInt();
						else
							areaStartAddress = reply.ReadULong();
					}
					else if (reply.TagId == (ushort)ServiceTags.ERROR)
					{
						supported = false;
					}
				}
			}
			catch
			{
				supported = false;
			}
			return supported;
		}

		/// <summary>
		/// Returns false and address 0 when the reference context or any of the needed signatures
		/// or variables is missing. It also returns false when arrdataSegments does not lie in the
		/// requested area.
		/// </summary>
		private bool TryCalculateAreaAddress(int area, out ulong areaStartAddress)
		{
			ulong nRes = 0;
			int nDataSegmentOffset = 0;
			int nDataSegmentTargetOffset = 0;
			IVariable[] variables = null;
			areaStartAddress = 0;

			ICompileContext10 refContext =
				APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_onlApp.ApplicationGuid) as ICompileContext10;
			if (refContext == null)
			{
				return false;
			}

			IType ptrType = (APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder5).CreateSimpleType(TypeClass.BasicInt);
			ISignature refDataSegmentInfoSig = refContext.GetSignature("__DataSegmentInfoVariables");
			if (refDataSegmentInfoSig == null)
			{
				return false;
			}
			IScope refDataSegmentInfoScope = refContext.CreateIScope(refDataSegmentInfoSig.Id);
			variables = refDataSegmentInfoScope.FindVariable("arrdataSegments");
			if (variables.Length < 1)
			{
				return false;
			}
			IDataLocation dataLocation = variables[0].DataLocation;
			// The pointer read below describes the area that holds arrdataSegments, so the
			// calculation only works for that area.
			if (dataLocation.Area != area)
			{
				return false;
			}
			nDataSegmentOffset = dataLocation.Offset;
			variables = refDataSegmentInfoScope.FindVariable("dataSegments");
			if (variables.Length < 1)
			{
				return false;
			}
			nDataSegmentTargetOffset = variables[0].DataLocation.Offset;

			ISignature refDataSegmentSig = refContext.GetSignature("__DataSegments");
			if (refDataSegmentSig == null)
			{
				return false;
			}
			IScope refDataSegmentScope = refContext.CreateIScope(refDataSegmentSig.Id);
			variables = refDataSegmentScope.FindVariable("pDataSegments");
			if (variables.Length < 1)
			{
				return false;
			}
			// The target offset is the offset of dataSegments plus the offset of pDataSegments
			// inside __DataSegments. That is the place where the pointer is stored.
			nDataSegmentTargetOffset += variables[0].DataLocation.Offset;

			// Reads pointer-sized bytes at that place and converts them to an integer, using the
			// code generator's byte order.
			byte[] raw = RawDataLoader.LoadFromOnlineApplication(_onlApp, (ushort)area, nDataSegmentTargetOffset, refContext.PointerSize);
			nRes = (ulong)APEnvironment.LanguageModelMgr.ConvertRaw(raw, ptrType, _onlApp.ApplicationGuid, refContext.Codegenerator.MotorolaByteOrder ? ByteOrder.BigEndian : ByteOrder.LittleEndian);
			// The pointer value is taken as the absolute address of arrdataSegments. Subtracting
			// its offset inside the area gives the area base. For example, a pointer of 0x10400
			// and an offset of 0x400 give 0x10000.
			areaStartAddress = nRes - (ulong)nDataSegmentOffset;
			return true;
		}
	}
}
