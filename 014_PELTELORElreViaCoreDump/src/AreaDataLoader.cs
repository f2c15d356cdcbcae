/*
 * Reads memory of one application area from the online device in chunks sized to the device
 * communication buffer, and finds the area's start address. ReadArea shrinks its chunk by a tenth
 * of the buffer after each failed load and keeps the smaller size for later calls on the same
 * loader. ReadAreaAddress first asks the device through a tagged service. When that fails, it
 * derives the address from the data segment variables of the reference compile context.
 */
using System;

namespace PELTELOR.ElreVia.CoreDump
{
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core;

	internal partial class AreaDataLoader
	{
		#region members
		private Guid _appGuid = Guid.Empty;
		private IOnlineApplication _onlApp;
		/// <summary>
		/// Pointer width in bytes; 4 selects 32-bit reads, any other value selects 64-bit reads.
		/// </summary>
		private int _pointerSize;
		/// <summary>
		/// Current chunk size for ReadArea; it starts at nine tenths of the device buffer and only
		/// decreases.
		/// </summary>
		private int _comBufferSize;
		private int _comBufSizeReduction;
		private IArea2 _area;
		#endregion
		#region methods
		internal AreaDataLoader(Guid appGuid, IArea2 area, int pointerSize)
		{
			this._appGuid = appGuid;
			this._onlApp = SystemInstances.OnlineMgr.GetApplication( this._appGuid );
			this._pointerSize = pointerSize;
			this._area = area;
			this._comBufferSize = ((IOnlineDevice9) this._onlApp.OnlineDevice).CommunicationBufferSize;
			// Example: a buffer of 1000 gives a reduction of 100, so the first chunk is 900.
			this._comBufSizeReduction = this._comBufferSize / 10;
			this._comBufferSize = this._comBufferSize - this._comBufSizeReduction; // leave some as reserve for dependent instances
		}


		/// <summary>
		/// Loads one chunk starting at offset; size reports how many bytes were requested, so the
		/// caller can advance its offset by it. For example, 300 remaining with a chunk of 900
		/// gives size 300. Returns an empty array with size 0 when nothing could be read.
		/// </summary>
		internal byte[] ReadArea( int offset, int remainingSize, out int size )
		{
			size = 0;
			byte[] raw = new byte[]{};

			while( 0 < this._comBufferSize )
			{
				try
				{
					size = Math.Min( remainingSize, this._comBufferSize );
					raw = RawDataLoader.LoadFromOnlineApplication( this._onlApp, (ushort) this._area.Index, offset, size );
				}
				catch( LoadingRawDataException ex )
				{
					// An area overflow ends the attempt at once, because a smaller chunk would not
					// help; raw stays empty.
					if( ex.VarState == VarRefState.AreaOverflow )
					{
						break;
					}
					else
					{
						// With a chunk of 900 and a reduction of 100, the load is retried at 800,
						// 700 … 100; reaching 0 ends the loop.
						this._comBufferSize = this._comBufferSize - this._comBufSizeReduction;
						continue;
					}
				}
				break;
			}

			// The size is reset so that the caller sees no data when the chunk shrank to zero or
			// the load gave no bytes.
			if( (0 >= this._comBufferSize) || (0 >= raw.Length) )
			{
				size = 0;
			}

			return raw;
		}

		/// <summary>
		/// Returns the value from whichever route set it: a boxed uint or ulong from the service, a
		/// ulong from the calculation, or the int 0 when neither produced one.
		/// </summary>
		internal object ReadAreaAddress( int area )
		{
			bool bReadOk = false;
			object areaStartAddress = 0;

			bReadOk = ReadAreaAddressFromService( area, out areaStartAddress );
			if( bReadOk == false )
			{
				bReadOk = TryCalculateAreaAddress( area, out areaStartAddress );
			}

			return areaStartAddress;
		}

		/// <summary>
		/// Retrieves from the target the start address for a given area index.
		/// </summary>
		/// <remarks>
		/// Evaluates the service with 0x38 (Memory dump 3.5.5 with start address)
		/// </remarks>
		/// <param name="area">Value indicating which area</param>
		/// <param name="areaStartAddress">The requested address output parameter.</param>
		/// <returns>
		/// true if succeed, false if failed.
		/// </returns>
		private bool ReadAreaAddressFromService( int area, out object areaStartAddress )
		{
			bool bOpenCmdSupportet = true;
			areaStartAddress = 0;

			Version rtVers = CoreDumpCommandHelper.GetRuntimeVersion(this._onlApp.ApplicationGuid);
			if( rtVers < new Version( 3, 5, 5, 0 ) )
				return false;

			try
			{
				IOnlineDevice onlDevice = this._onlApp.OnlineDevice;
				ITaggedServiceWriter sWriter = onlDevice.CreateService( 0x2, 0x38 );
				IDataNodeWriter dnwAppSessionId = sWriter.AddDataTag( 17, ContentAlignment.Align40 );
				dnwAppSessionId.Write( this._onlApp.ApplicationSessionId );
				IDataNodeWriter dnwArea = sWriter.AddDataTag( 19, ContentAlignment.Align40 );
				dnwArea.Write( area );

				IServiceReader sReader = onlDevice.ExecuteService( sWriter );

				// Tag 20 carries the address, read at the configured pointer width; tag 0xFF7F
				// makes the call report failure.
				foreach( IServiceTagReader tag in sReader )
				{
					if( tag.TagId == 20 )
					{
						if( this._pointerSize == 4 )
						{
							areaStartAddress = tag.ReadUInt();
						}
						else
						{
							areaStartAddress = tag.ReadULong();
						}
					}
					else if( tag.TagId == 0xFF7F )
					{
						bOpenCmdSupportet = false;
					}
				}
			}
			catch( Exception )
			{
				bOpenCmdSupportet = false;
			}

			return bOpenCmdSupportet;
		}

		/// <summary>
		/// Calculates the start address of the area from the application's data segment table: the
		/// pointer to the data segments read from the target, less the offset of the table in the
		/// area. False when the compile context or the table is not known.
		/// </summary>
		private bool TryCalculateAreaAddress( int area, out object areaStartAddress )
		{
			areaStartAddress = 0;
			ICompileContext10 refContext = (SystemInstances.LanguageModelMgr as ILanguageModelManager2).GetReferenceContextIfAvailable( this._appGuid ) as ICompileContext10;
			if( refContext == null )
				return false;

			ISignature dataSegmentInfoSig = refContext.GetSignature( "__DataSegmentInfoVariables" );
			if( dataSegmentInfoSig == null )
				return false;
			IScope dataSegmentInfoScope = refContext.CreateIScope( dataSegmentInfoSig.Id );
			IVariable[] variables = dataSegmentInfoScope.FindVariable( "arrdataSegments" );
			// The table must lie in the requested area; otherwise its offset says nothing about
			// this area's start.
			if( variables.Length < 1 || variables[0].DataLocation.Area != area )
				return false;
			int nDataSegmentOffset = variables[0].DataLocation.Offset;
			variables = dataSegmentInfoScope.FindVariable( "dataSegments" );
			if( variables.Length < 1 )
				return false;
			int nDataSegmentTargetOffset = variables[0].DataLocation.Offset;

			ISignature dataSegmentSig = refContext.GetSignature( "__DataSegments" );
			if( dataSegmentSig == null )
				return false;
			variables = refContext.CreateIScope( dataSegmentSig.Id ).FindVariable( "pDataSegments" );
			if( variables.Length < 1 )
				return false;
			// The target offset is the offset of dataSegments in the info scope plus the offset of
			// pDataSegments in __DataSegments.
			nDataSegmentTargetOffset += variables[0].DataLocation.Offset;

			IType ptrType = (SystemInstances.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder5).CreateSimpleType( TypeClass.BasicInt );
			byte[] raw = RawDataLoader.LoadFromOnlineApplication( this._onlApp, (ushort) area, nDataSegmentTargetOffset, this._pointerSize );
			// Byte order follows the code generator's MotorolaByteOrder flag.
			ulong ulPointer = Convert.ToUInt64( SystemInstances.LanguageModelMgr.ConvertRaw( raw, ptrType, this._appGuid, refContext.Codegenerator.MotorolaByteOrder ? ByteOrder.BigEndian : ByteOrder.LittleEndian ) );
			// Example: a pointer of 0x10400 with the table at offset 0x400 gives a start address
			// of 0x10000.
			areaStartAddress = ulPointer - (ulong) nDataSegmentOffset;
			return true;
		}
		#endregion
	}
}
