/*
 * Builds a compact download image for an application. Generate calls Configure to create one
 * in-memory buffer per code area and to fill the first buffer's header with device identity, flag
 * bits taken from the target settings and the compiler version. It then writes each area's code
 * pieces at their offsets. The first code area also gets the application info, area table,
 * function tables and provider blobs, appended after its code in that order. Later passes pad
 * areas that have non-empty areas after them, patch the area-table sizes, refresh the header CRCs
 * and concatenate all buffers into the supplied BinaryWriter, while Error discards a partly
 * written output file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.OnlineManager
{
    internal class CompactDownloadStream
    {
        /// <summary>
        /// Identifies the project info object that GetProjectInfoObject reads from the primary
        /// project.
        /// </summary>
        private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        /// <summary>
        /// Identifies the property on the application's meta object that GetApplicationInfo queries
        /// for version, author and description.
        /// </summary>
        private static readonly Guid GUID_APPLICATIONINFOOBJECTPROPERTY = new Guid("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}");

        /// <summary>
        /// Created in Configure from the bMotorola flag, so every Add* method that converts numbers
        /// depends on Configure having run first.
        /// </summary>
        protected ConvertHelper _ch;
        /// <summary>
        /// One entry per area flagged as Code, in the order the areas appear in the download info;
        /// index 0 carries the device header and all tables.
        /// </summary>
        protected List<CompactDownloadCodeArea> _liCDCAreas;
        protected BinaryWriter _binwriter;

        /// <summary>
        /// Set in Configure only when a non-null application object is passed; AddCode and
        /// AddApplicationInfo read its ApplicationGuid.
        /// </summary>
        protected IOnlineApplicationObject5 _oapplobj;
        protected ITargetSettings _target; 
        
        /// <summary>
        /// Position of the provider that AddGenericBlobs is currently handling; reset to zero
        /// before each pass over the providers.
        /// </summary>
        private int _nCurrentProviderIndex = 0;
        /// <summary>
        /// Added to the header's blob offset to get the base address that is passed to blob
        /// providers.
        /// </summary>
        private uint _CodeAreaStartAddress = 0;
        private LList<ICompactDownloadBlobProvider> _CompactDownloadBlobProviderList = new LList<ICompactDownloadBlobProvider>();

        /// <summary>
        /// Collects the blob providers once here, so every Generate call on this instance reuses
        /// the same provider list.
        /// </summary>
        public CompactDownloadStream(BinaryWriter binwriter)
        {
            _binwriter = binwriter;
            GetCompactDownloadBlobProviders();
        }

        /// <summary>
        /// Builds the flag word, the code-area list and the first area's header; at least one area
        /// must carry the Code flag, or indexing _liCDCAreas[0] throws.
        /// </summary>
        public void Configure(IOnlineApplicationObject5 oapplobj, IDeviceIdentification deviceIdentification, bool bMotorola, IDownloadInfo dli)
        {
            // Each condition below ORs one bit into the base value 0x2; for example,
            // boot-application creation plus byte addressing gives 0x2 | 0x4 | 0x20000 = 0x20006.
            uint nHeader = 0x2;

            if (oapplobj != null)
            {
                _oapplobj = oapplobj;

                if (oapplobj.BootApplicationSettings.CreateBootApplicationOnDownload)
                    nHeader |= 0x4;
            }

            // Convert Helper
            //
            _ch = new ConvertHelper(bMotorola);

            // The target settings fetched here drive the addressing bits and the device header
            // size.
            _target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);

            //byte addressing
            if (LocalTargetSettings.ByteAddressing.GetBoolValue(_target))
                nHeader |= 0x20000;

            //simple variable addressing
            if (LocalTargetSettings.BitWordAddressing.GetBoolValue(_target))
                nHeader |= 0x40000;

            //keep application on parent online change
            IChildOnlineApplicationObject iChild = oapplobj as IChildOnlineApplicationObject;
            // The as-cast yields null for any other application type, so this bit is set only for
            // child applications.
            if (iChild != null)
            {
                if (iChild.KeepApplicationOnParentOnlineChange)
                    nHeader |= 0x80000;
            }

            OnlineApplication online = oapplobj as OnlineApplication;
            if (online != null)
            {
                //device application
                if (online.IsDeviceApplication)
                    nHeader |= 0x800000;

                //stop parent applications on exception
                if (online.StopParentAppsOnException)
                    nHeader |= 0x1000000;
            }

            // The symbolic-access bit is set only when the device object supports the
            // IDeviceObject15 interface and enables that option.
            IDeviceObject iDevice = OnlineDevice.GetDeviceObjectFromGuid(oapplobj.DeviceGuid);
            if (iDevice is IDeviceObject15 && ((IDeviceObject15)iDevice).AllowSymbolicVarAccessInSyncWithIecCycle)
                nHeader |= 0x100000;

            // Rebuilt on every call, so a second Generate starts with fresh, empty buffers.
            _liCDCAreas = new List<CompactDownloadCodeArea>();
            foreach (IArea area in dli.Areas)
            {
                if (area.Flags.HasFlag(DataSegmentFlags.Code))
                {
                    // Each buffer keeps its IArea4 view of the area, which the later padding and
                    // size checks use.
                    CompactDownloadCodeArea CDCodeArea = new CompactDownloadCodeArea(bMotorola, area as IArea4);

                    // Size, index and flags are copied into the buffer's header before any content
                    // is written.
                    CDCodeArea.CDHeader.CodeAreaSize = (uint)(area.Size);
                    CDCodeArea.CDHeader.CodeAreaIndex = (ushort)(area.Index);
                    CDCodeArea.CDHeader.CodeAreaFlags = (ushort)(area.Flags);

                    _liCDCAreas.Add(CDCodeArea);
                }
            }
            
            // Only the first code area's header carries the device header size, device identity,
            // flags and compiler version.
            _liCDCAreas[0].CDHeader.DeviceHeaderSize	= (uint)LocalTargetSettings.CodeSegmentHeaderSize.GetIntValue(_target);

            // Values under 104 are rejected with a message that names the memory-layout setting,
            // before any code is written.
            if (_liCDCAreas[0].CDHeader.DeviceHeaderSize < 104)
                throw new Exception(String.Format(Strings.WrongTargetSetting, @"memory-layout\code-segment-header-size"));

            _liCDCAreas[0].CDHeader.DeviceType   		= (uint)deviceIdentification.Type;
            // The identifier string is converted through the instance helper, whereas the two
            // version strings use the static converter.
            _liCDCAreas[0].CDHeader.DeviceId           = _ch.ConvertIdToNumber(deviceIdentification.Id);
            _liCDCAreas[0].CDHeader.DeviceVersion      = ConvertHelper.ConvertVersionToNumber(deviceIdentification.Version);
            _liCDCAreas[0].CDHeader.Flags              = nHeader;
            _liCDCAreas[0].CDHeader.CompilerVersion    = ConvertHelper.ConvertVersionToNumber(APEnvironment.CompilerVersionMgr.CompilerVersionToUse().ToString());
        }

        /// <summary>
        /// Returns 0 without writing when there are no code pieces or no output stream; otherwise
        /// it returns the output stream's total length after flushing.
        /// </summary>
        public uint Generate(IOnlineApplicationObject5 oapplobj, IDeviceIdentification deviceIdentification, bool bMotorola, IDownloadInfo dli)
        {
            ushort CurrentAreaIndex = 0;
            int nCodeAreaListIndex = 0;

            if ((dli.CodePieces == null) || (dli.CodePieces.Length == 0))
                return 0;

            if ((_binwriter == null) || (_binwriter.BaseStream == null))
                return 0;

            // Configure must run before the loop because it creates _ch and the buffers that
            // AddCode fills.
            Configure(oapplobj, deviceIdentification, bMotorola, dli);

            CurrentAreaIndex = 0;
            // CurrentAreaIndex walks every area, while nCodeAreaListIndex advances only on code
            // areas, so the two stay matched to the order in which Configure built the list.
            while (CurrentAreaIndex < dli.Areas.Length)
            {
                if (dli.Areas[CurrentAreaIndex].Flags.HasFlag(DataSegmentFlags.Code))
                {
                    // Pieces are matched by their array position in dli.Areas and sorted by
                    // offset, because AddCode treats any piece that starts before the current
                    // write position as an overlap.
                    var codePieces = dli.CodePieces.Where(w => w.Destination.Area == CurrentAreaIndex)
                                                   .ToArray()
                                                   .OrderBy(x => x.Destination.Offset)
                                                   .ToArray();

                    // The code must be written first, because everything appended afterwards
                    // begins at the position where the last code piece ended.
                    AddCode(_liCDCAreas[nCodeAreaListIndex], codePieces);

                    // Only the first code area receives the info and table sections, each one
                    // appended right after the previous one.
                    if (nCodeAreaListIndex == 0)
                    {
                        AddApplicationInfo(_liCDCAreas[0], _oapplobj.ApplicationName, dli.CodeId, dli.DataId);
                        AddAreaTable(_liCDCAreas[0], dli.Areas);
                        AddFunctionTable(_liCDCAreas[0], dli);
                        AddExternalFunctionTable(_liCDCAreas[0], dli.ExternalReferences);
                        AddRegisterIecFunctions(_liCDCAreas[0], oapplobj);
                        AddGenericBlobs(_liCDCAreas[0], oapplobj, deviceIdentification, bMotorola, dli);
                    }

                    // Both size fields start as this buffer's own length; the padding pass may
                    // later replace TotalSize with the sum over all areas.
                    _liCDCAreas[nCodeAreaListIndex].CDHeader.TotalSize = (uint)(_liCDCAreas[nCodeAreaListIndex].StreamLength);
                    _liCDCAreas[nCodeAreaListIndex].CDHeader.SizeInArea = (uint)(_liCDCAreas[nCodeAreaListIndex].StreamLength);
                    // Rewrites the header with a CRC computed over the current buffer contents.
                    _liCDCAreas[nCodeAreaListIndex].UpdateHeader();

                    nCodeAreaListIndex++;
                }

                CurrentAreaIndex++;
            }

            nCodeAreaListIndex = 0;
            // Second pass: checks each area's capacity, pads areas whose successors hold code, and
            // clears area-table sizes for areas without code.
            while (nCodeAreaListIndex < _liCDCAreas.Count)
            {
                // The check uses the area's Size; for example, an area of 0x1000 bytes whose
                // buffer grew to 0x1010 stops generation here.
                if (_liCDCAreas[nCodeAreaListIndex].StreamLength > _liCDCAreas[nCodeAreaListIndex].area.Size)
                    throw new Exception(String.Format("Code area too short: area_{0} has {1} bytes, but {2} bytes should be written.", _liCDCAreas[nCodeAreaListIndex].area.Index, _liCDCAreas[nCodeAreaListIndex].area.Size, _liCDCAreas[nCodeAreaListIndex].StreamLength));

                // The last area is never padded, because no buffer follows it in the concatenated
                // output.
                if (_liCDCAreas.Count - 1 > nCodeAreaListIndex)
                {
                    uint NextCodeAreaStart = 0;
                    // Adds up the code sizes of all later areas; a nonzero sum means at least one
                    // later area holds code.
                    for (int nLemmingInd = nCodeAreaListIndex + 1; nLemmingInd < _liCDCAreas.Count; nLemmingInd++ )
                        NextCodeAreaStart += _liCDCAreas[nLemmingInd].CDHeader.SizeCode;

                    if (NextCodeAreaStart > 0)
                    {
                        // Writing one zero byte at MaximalAreaSize - 1 extends the MemoryStream
                        // with zero fill; for example, a 0x1200-byte buffer with a maximal size of
                        // 0x10000 grows to 0x10000 bytes.
                        _liCDCAreas[nCodeAreaListIndex].StreamPosition = _liCDCAreas[nCodeAreaListIndex].area.MaximalAreaSize - 1;
                        _liCDCAreas[nCodeAreaListIndex].Write(0);
                        _liCDCAreas[nCodeAreaListIndex].CDHeader.TotalSize = (uint)(_liCDCAreas[nCodeAreaListIndex].StreamLength);
                        _liCDCAreas[nCodeAreaListIndex].CDHeader.SizeInArea = (uint)(_liCDCAreas[nCodeAreaListIndex].StreamLength);
                        _liCDCAreas[nCodeAreaListIndex].UpdateHeader();
                        
                        // Records the padded length in the first area's area table, at the slot
                        // chosen by this area's Index.
                        _liCDCAreas[0].SetAreaSize(_liCDCAreas[nCodeAreaListIndex].area.Index, _ch.ConvertUint32((uint)(_liCDCAreas[nCodeAreaListIndex].StreamLength)));
                        _liCDCAreas[0].UpdateHeader();

                        // Once padding has happened, TotalSize in every header becomes the sum of
                        // all SizeInArea values, and each header is rewritten so its CRC matches.
                        uint nCumulativeSize = 0;
                        foreach (CompactDownloadCodeArea CodeArea in _liCDCAreas)
                            nCumulativeSize += CodeArea.CDHeader.SizeInArea;
                        foreach (CompactDownloadCodeArea CodeArea in _liCDCAreas)
                        {
                            CodeArea.CDHeader.TotalSize = nCumulativeSize;
                            CodeArea.UpdateHeader();
                        }
                    }
                }

                // An area that received no code gets a size of zero in the area table.
                if (_liCDCAreas[nCodeAreaListIndex].CDHeader.SizeCode == 0)
                {
                    _liCDCAreas[0].SetAreaSize(_liCDCAreas[nCodeAreaListIndex].area.Index, _ch.ConvertUint32(0));
                    _liCDCAreas[0].UpdateHeader();
                }

                nCodeAreaListIndex++;
            }

            nCodeAreaListIndex = 0;
            while (nCodeAreaListIndex < _liCDCAreas.Count)
            {
                // A buffer whose length does not exceed its header size is skipped, so areas that
                // hold only a header add nothing to the output.
                if(_liCDCAreas[nCodeAreaListIndex].StreamLength > _liCDCAreas[nCodeAreaListIndex].CDHeader.HeaderSize)
                    _binwriter.Write(_liCDCAreas[nCodeAreaListIndex].Stream, 0, (int)_liCDCAreas[nCodeAreaListIndex].StreamLength);
                nCodeAreaListIndex++;
            }
            _binwriter.Flush();
            _binwriter.BaseStream.Flush();

            // This is the length of the whole base stream, including any bytes that were in it
            // before this call.
            return (uint)(_binwriter.BaseStream.Length);
        }

        /// <summary>
        /// The pieces must be sorted by offset; each one is written at its own destination offset,
        /// and the gap between pieces is zero-filled by the MemoryStream.
        /// </summary>
        internal void AddCode(CompactDownloadCodeArea CodeArea, ICodePiece[] codePieces)
        {
            foreach(var codePiece in codePieces)
            {
                // Write Code
                //
                if ((codePiece.Code == null) || (codePiece.Code.Length == 0))
                    continue;

                // Gaps are not handled  
                if (codePiece.Destination.Offset < CodeArea.StreamPosition)
                {
                    ICompileContext ccontext = APEnvironment.LanguageModelMgr.GetCompileContext(_oapplobj.ApplicationGuid);
                    if (ccontext != null)
                    {
                        foreach (ISignature sig in ccontext.AllSignatures)
                        {
                            foreach (IVariable var in sig.All)
                            {
                                if (var.DataLocation != null && var.DataLocation.Area == codePiece.Destination.Area
                                    && var.DataLocation.Offset == codePiece.Destination.Offset)
                                {
                                    throw new Exception(string.Format(Strings.CompactDownloadFailedOverlapping, codePiece.Destination.Area, codePiece.Destination.Offset, sig.OrgName + "." + var.Name));
                                }
                            }
                        }
                    }

                    throw new Exception(string.Format(Strings.CompactDownloadFailedOverlapping, codePiece.Destination.Area, codePiece.Destination.Offset, "?"));
                }

                // Seeks to the offset and writes there, so the position ends just past this piece.
                CodeArea.Write(codePiece.Code, codePiece.Destination.Offset);
            }

            // SizeCode is set only when the write position has moved past OffsetCode, so an area
            // without code pieces keeps its previous SizeCode.
            if ((uint)(CodeArea.StreamPosition) > CodeArea.CDHeader.OffsetCode)
                CodeArea.CDHeader.SizeCode = (uint)(CodeArea.StreamPosition) - CodeArea.CDHeader.OffsetCode;
        }

        /// <summary>
        /// Appends two 16-byte GUIDs, then zero-terminated strings each padded to a multiple of 4
        /// bytes, then a 4-byte timestamp field.
        /// </summary>
        public void AddApplicationInfo(CompactDownloadCodeArea CodeArea, string appName, Guid guidCodeId, Guid guidDataId)
        {
            // Guid
            CodeArea.Write(guidCodeId.ToByteArray());
            CodeArea.Write(guidDataId.ToByteArray());

            // Application Name
            CodeArea.Write(Encoding.ASCII.GetBytes(appName));
            // The int literal binds to Write(byte), so this writes a single zero terminator byte.
            CodeArea.Write(0);
            CodeArea.AlignContent();

            string stProjectName, stVersion, stAuthor, stDescription, stProfile;
            uint nLastModification;

            GetApplicationInfo(_oapplobj.ApplicationGuid, out stProjectName, out stVersion, out stAuthor, out stDescription, out stProfile, out nLastModification);
            // The timestamp field is written as zero, whatever value GetApplicationInfo returned.
            nLastModification = 0;

            try
            {
                byte[] ByteArray;

                // Project Name
                ByteArray = Encoding.ASCII.GetBytes(stProjectName);
                // Strings are cut to 254 bytes so that, with the terminator, each field is at most
                // 255 bytes before alignment; for example, "Demo" takes 4 + 1 bytes and is padded
                // to 8.
                CodeArea.Write(ByteArray, 0, Math.Min(ByteArray.Length, 254));
                CodeArea.Write(0);
                CodeArea.AlignContent();

                // Author
                ByteArray = Encoding.ASCII.GetBytes(stAuthor);
                CodeArea.Write(ByteArray, 0, Math.Min(ByteArray.Length, 254));
                CodeArea.Write(0);
                CodeArea.AlignContent();

                // Version
                ByteArray = Encoding.ASCII.GetBytes(stVersion);
                CodeArea.Write(ByteArray, 0, Math.Min(ByteArray.Length, 254));
                CodeArea.Write(0);
                CodeArea.AlignContent();

                // Description
                ByteArray = Encoding.ASCII.GetBytes(stDescription);
                CodeArea.Write(ByteArray, 0, Math.Min(ByteArray.Length, 254));
                CodeArea.Write(0);
                CodeArea.AlignContent();

                // Profile
                ByteArray = Encoding.ASCII.GetBytes(stProfile);
                CodeArea.Write(ByteArray, 0, Math.Min(ByteArray.Length, 254));
                CodeArea.Write(0);
                CodeArea.AlignContent();

                // Last Modification
                CodeArea.Write(_ch.ConvertUint32(nLastModification));
            }
            catch (EndOfBufferException)
            {
            }

            // The section size is the distance from the header's OffsetApplicationInfo to the
            // current write position.
            CodeArea.CDHeader.SizeApplicationInfo = (uint)(CodeArea.StreamPosition) - CodeArea.CDHeader.OffsetApplicationInfo;
        }

        /// <summary>
        /// Writes an 8-byte entry per area: a 4-byte size, a 2-byte index and 2-byte flags;
        /// SetAreaSize depends on this stride when it patches sizes.
        /// </summary>
        public void AddAreaTable(CompactDownloadCodeArea CodeArea, IArea[] areas)
        {
            foreach (IArea area in areas)
            {
                CodeArea.Write(_ch.ConvertUint32((uint)(area.Size)));
                CodeArea.Write(_ch.ConvertUint16((ushort)(area.Index)));
                CodeArea.Write(_ch.ConvertUint16((ushort)(area.Flags)));
            }

            CodeArea.CDHeader.SizeAreaTable = (uint)(CodeArea.StreamPosition) - CodeArea.CDHeader.OffsetAreaTable;
        }

        /// <summary>
        /// Each entry is 8 bytes: a 2-byte fill value, a 2-byte area and a 4-byte offset. With the
        /// optional entries the table is 40, 48 or 56 bytes long.
        /// </summary>
        public void AddFunctionTable(CompactDownloadCodeArea CodeArea, IDownloadInfo dli)
        {
            ushort FillBytes = 0;

            // Code init
            CodeArea.Write(_ch.ConvertUint16(FillBytes));
            CodeArea.Write(_ch.ConvertUint16(dli.CodeInitLocation.Area));
            CodeArea.Write(_ch.ConvertUint32((uint)(dli.CodeInitLocation.Offset)));
            
            // StdFunction Init
            CodeArea.Write(_ch.ConvertUint16(FillBytes));
            CodeArea.Write(_ch.ConvertUint16(dli.GlobalInitPointerLocation.Area));
            CodeArea.Write(_ch.ConvertUint32((uint)(dli.GlobalInitPointerLocation.Offset)));
            
            // StdFunction Exit
            CodeArea.Write(_ch.ConvertUint16(FillBytes));
            CodeArea.Write(_ch.ConvertUint16(dli.GlobalExitPointerLocation.Area));
            CodeArea.Write(_ch.ConvertUint32((uint)(dli.GlobalExitPointerLocation.Offset)));

            // Relocate Code
            CodeArea.Write(_ch.ConvertUint16(FillBytes));
            CodeArea.Write(_ch.ConvertUint16(dli.RelocCodeLocation.Area));
            CodeArea.Write(_ch.ConvertUint32((uint)(dli.RelocCodeLocation.Offset)));

            // Without an order-group location, the entry is written with 0xFFFF in the fill and
            // area fields and 0xFFFFFFFF as the offset.
            if (dli.DownloadPOUPointerLocation != null)
            {
                // OrderGroup
                CodeArea.Write(_ch.ConvertUint16(FillBytes));
                CodeArea.Write(_ch.ConvertUint16(dli.DownloadPOUPointerLocation.Area));
                CodeArea.Write(_ch.ConvertUint32((uint)(dli.DownloadPOUPointerLocation.Offset)));
            }
            else
            {
                uint nInvalidOffset = 0xFFFFFFFF;
                // FillBytes keeps 0xFFFF from here on, so the fill field of any later entry in
                // this call is written as 0xFFFF.
                FillBytes = 0xFFFF;

                // OrderGroup
                CodeArea.Write(_ch.ConvertUint16(FillBytes));
                CodeArea.Write(_ch.ConvertUint16(FillBytes));
                CodeArea.Write(_ch.ConvertUint32(nInvalidOffset));
            }

            // This entry is present only when the download info implements IDownloadInfo2;
            // otherwise the table ends without it.
            if (dli is IDownloadInfo2)
            {
                IDataLocation targetInfoLoc = ((IDownloadInfo2)dli).TargetInformationLocation;
                if (targetInfoLoc != null)
                {
                    CodeArea.Write(_ch.ConvertUint16(FillBytes));
                    CodeArea.Write(_ch.ConvertUint16(targetInfoLoc.Area));
                    CodeArea.Write(_ch.ConvertUint32((uint)(targetInfoLoc.Offset)));
                }
                else
                {
                    uint nInvalidOffset = 0xFFFFFFFF;
                    FillBytes = 0xFFFF;

                    CodeArea.Write(_ch.ConvertUint16(FillBytes));
                    CodeArea.Write(_ch.ConvertUint16(FillBytes));
                    CodeArea.Write(_ch.ConvertUint32(nInvalidOffset));
                }
            }

            // This entry is present only for IDownloadInfo4.
            if (dli is IDownloadInfo4)
            {
                IDataLocation segmentInfoLocation = ((IDownloadInfo4)dli).SegmentInfoLocation;
                if (segmentInfoLocation != null)
                {
                    CodeArea.Write(_ch.ConvertUint16(FillBytes));
                    CodeArea.Write(_ch.ConvertUint16(segmentInfoLocation.Area));
                    CodeArea.Write(_ch.ConvertUint32((uint)(segmentInfoLocation.Offset)));
                }
                else
                {
                    uint nInvalidOffset = 0xFFFFFFFF;
                    FillBytes = 0xFFFF;

                    CodeArea.Write(_ch.ConvertUint16(FillBytes));
                    CodeArea.Write(_ch.ConvertUint16(FillBytes));
                    CodeArea.Write(_ch.ConvertUint32(nInvalidOffset));
                }
            }

            CodeArea.CDHeader.SizeFunctionTable = (uint)(CodeArea.StreamPosition) - CodeArea.CDHeader.OffsetFunctionTable;
        }

        /// <summary>
        /// Per reference, it writes a CRC, the reference's position in the array, a library
        /// version, a pointer offset, a 2-byte area and a zero-terminated, aligned name; for
        /// example, "abc" gives 18 + 3 + 1 = 22 bytes, padded to 24.
        /// </summary>
        public void AddExternalFunctionTable(CompactDownloadCodeArea CodeArea, IExternalReference[] extRefs)
        {
            for (long nRefCount = 0; nRefCount < extRefs.Length; ++nRefCount)
            {
                IExternalReference2 ExtRef2 = extRefs[nRefCount] as IExternalReference2;
                if (ExtRef2 != null)
                {
                    uint crc = ExtRef2.CRC;
                    CodeArea.Write(_ch.ConvertUint32(crc));
                    // The array position is stored as the reference number, so reordering extRefs
                    // changes the table contents.
                    CodeArea.Write(_ch.ConvertUint32((uint)(nRefCount)));

                    string dummy1, strVersion, dummy2;
                    uint nLibraryVersion = 0;
                    DownloadCommand.ParseDisplayName(ExtRef2.Signature.LibraryPath, out dummy1, out strVersion, out dummy2);
                    // The version is taken from the library path's display name; a missing version
                    // or one that fails to convert is stored as 0.
                    if (strVersion != null && strVersion!="")
                    {
                        try {
                            nLibraryVersion = ConvertHelper.ConvertVersionToNumber(strVersion);                       
                        } catch {
                            nLibraryVersion = 0;
                        }
                    }
                    CodeArea.Write(_ch.ConvertUint32(nLibraryVersion));
                }
                else
                {
                    // References without the IExternalReference2 interface get zeros for the CRC,
                    // number and version fields, which keeps the record layout the same.
                    uint nZero = 0;
                    CodeArea.Write(_ch.ConvertUint32(nZero));
                    CodeArea.Write(_ch.ConvertUint32(nZero));
                    CodeArea.Write(_ch.ConvertUint32(nZero));
                }

                CodeArea.Write(_ch.ConvertUint32((uint)(extRefs[nRefCount].PointerLocation.Offset)));
                CodeArea.Write(_ch.ConvertUint16((ushort)(extRefs[nRefCount].PointerLocation.Area)));
                
                // Char arrays are written through BinaryWriter's encoding, which is UTF-8 by
                // default, so ASCII names take one byte per character.
                CodeArea.Write(extRefs[nRefCount].Name.ToCharArray());
                CodeArea.Write(0);
                CodeArea.AlignContent();
            }

            CodeArea.CDHeader.SizeExternalFunctionTable = (uint)(CodeArea.StreamPosition) - CodeArea.CDHeader.OffsetExternalFunctionTable;
        }

        /// <summary>
        /// Writes one record for each signature marked with the RegisterInRuntime attribute: a
        /// zero, area, offset, CRC, fill value, library version and a name that is qualified by the
        /// library path when one exists.
        /// </summary>
        public void AddRegisterIecFunctions(CompactDownloadCodeArea CodeArea, IOnlineApplicationObject5 oapplobj)
        {
            try
            {
                ICompileContext Context = APEnvironment.LanguageModelMgr.GetCompileContext(oapplobj.ApplicationGuid);
                ISignature[] liAllSignatures = ((ICompileContextCommon)Context).AllSignatures;

                uint FillBytes = 0;
                foreach (ISignature sig in liAllSignatures)
                {
                    if (sig.HasAttribute(Attributes.RegisterInRuntime.Name))
                    {
                        CodeArea.Write(_ch.ConvertUint16(0));
                        CodeArea.Write(_ch.ConvertUint16(sig.FPDataLocation.Area));
                        CodeArea.Write(_ch.ConvertUint32((uint)(sig.FPDataLocation.Offset)));
                        UInt32 crc = 0;
                        try
                        {
                            // The CRC attribute is parsed as a decimal number; if it is missing or
                            // malformed, 0 is written.
                            crc = UInt32.Parse(sig.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC));
                        }
                        catch (Exception) { }

                        CodeArea.Write(_ch.ConvertUint32(crc));
                        CodeArea.Write(_ch.ConvertUint32(FillBytes));

                        string dummy1, strVersion, dummy2;
                        uint nLibVersion = 0;
                        DownloadCommand.ParseDisplayName(sig.LibraryPath, out dummy1, out strVersion, out dummy2);
                        if (strVersion != null && strVersion!="")
                        {
                            try {
                                nLibVersion = ConvertHelper.ConvertVersionToNumber(strVersion);                       
                            } catch {
                                nLibVersion = 0;
                            }
                        }

                        CodeArea.Write(_ch.ConvertUint32(nLibVersion));

                        if (string.IsNullOrEmpty(sig.LibraryPath))
                        {
                            CodeArea.Write(sig.OrgName.ToCharArray());
                        }
                        else
                        {
                            string funcName = sig.LibraryPath + "." + sig.OrgName;
                            CodeArea.Write(funcName.ToCharArray());
                        }
                        CodeArea.Write(0);
                        CodeArea.AlignContent();
                    }
                }
            }
            catch (EndOfBufferException)
            {
            }

            CodeArea.CDHeader.SizeRegisterIecFunctionTable = (uint)(CodeArea.StreamPosition) - CodeArea.CDHeader.OffsetRegisterIecFunctionTable;
        }

        /// <summary>
        /// Each non-empty blob is stored behind a 12-byte prefix of name id, version and length,
        /// and SizeBlob grows by the blob length plus 12.
        /// </summary>
        public void AddGenericBlobs(CompactDownloadCodeArea CodeArea, IOnlineApplicationObject5 oapplobj, IDeviceIdentification deviceIdentification, Boolean bMotorola, IDownloadInfo dli)
        {
            uint nBlobStartAddress = _CodeAreaStartAddress + CodeArea.CDHeader.OffsetBlob;
            uint nOffsetOnTarget;
            
            _nCurrentProviderIndex = 0;
            foreach(var blobProvider in _CompactDownloadBlobProviderList)
            {
                // This is the address where the blob's payload will sit; with SizeBlob at 0, a
                // first 100-byte blob lies at base + 12, and the next provider receives base + 112
                // + 12.
                nOffsetOnTarget = nBlobStartAddress + CodeArea.CDHeader.SizeBlob + 12;

                uint nNameId = 0xB70BC0DE;
                uint nVersion = 0x00000000;

                // The provider may change nVersion through the ref parameter; a null or empty
                // result adds nothing.
                byte[] byBlob = blobProvider.ProvideBlob(oapplobj, deviceIdentification, bMotorola, dli, nOffsetOnTarget, ref nVersion);
                if ((byBlob != null) && (byBlob.Length > 0))
                {
                    CodeArea.CDHeader.SizeBlob += (uint)(byBlob.Length + 12);

                    // The prefix uses BitConverter, which writes in host byte order instead of the
                    // order chosen through _ch.
                    CodeArea.Write(BitConverter.GetBytes(nNameId));
                    CodeArea.Write(BitConverter.GetBytes(nVersion));
                    CodeArea.Write(BitConverter.GetBytes(byBlob.Length));
                    CodeArea.Write(byBlob);
                }

                _nCurrentProviderIndex++;
            }
        }

        /// <summary>
        /// collects all compact download blob providers
        /// </summary>
        private void GetCompactDownloadBlobProviders()
        {
            // Every instance returned by the environment is added to the list in the order it is
            // returned.
            foreach (ICompactDownloadBlobProvider instance in APEnvironment.TryCreateFirstCompactDownloadBlob())
            {
                _CompactDownloadBlobProviderList.Add(instance);
                _nCurrentProviderIndex = 0;
            }
        }

        /// <summary>
        /// If the output is a FileStream, the file is closed and then deleted when it exists; any
        /// other stream is only closed.
        /// </summary>
        public void Error()
        {
            if (_binwriter.BaseStream is FileStream)
            {
                String path = ((FileStream)_binwriter.BaseStream).Name;
                ((FileStream)_binwriter.BaseStream).Close();

                if (AuthFile.Exists(path))
                    AuthFile.Delete(path);
            }
            else
            {
                _binwriter.Close();
            }

            return;
        }

        /// <summary>
        /// The version, author and description come first from the application's info property,
        /// then from the project info object, and otherwise default to empty strings; they stay
        /// null only when there is no primary project.
        /// </summary>
        private void GetApplicationInfo(Guid guidApplication, out string stProjectName, out string stVersion, out string stAuthor, out string stDescription, out string stProfile, out uint nLastModification)
        {
            stProjectName = null;
            stVersion = null;
            stAuthor = null;
            stDescription = null;
            stProfile = null;
            nLastModification = 0;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                stProjectName = Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path);

                IApplicationInfoObjectProperty iAppInfoProp = null;
                // The property is read only when the application object exists in the primary
                // project.
                if(APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication))
                    iAppInfoProp = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication).GetProperty(GUID_APPLICATIONINFOOBJECTPROPERTY) as IApplicationInfoObjectProperty;
                IProjectInfoObject iProjectInfo = GetProjectInfoObject(APEnvironment.Engine.Projects.PrimaryProject.Handle);

                if (iAppInfoProp != null)
                {
                    if (iAppInfoProp.ContainsValue("Version"))
                        stVersion = iAppInfoProp.GetValue("Version") as String;
                    if (iAppInfoProp.ContainsValue("Author"))
                        stAuthor = iAppInfoProp.GetValue("Author") as String;
                    if (iAppInfoProp.ContainsValue("Description"))
                        stDescription = iAppInfoProp.GetValue("Description") as String;
                }

                if (stVersion == null && iProjectInfo!=null && iProjectInfo.ContainsValue("Version"))
                {
                    IVersion iVersion = iProjectInfo.GetValue("Version") as IVersion;
                    if (iVersion != null)
                        stVersion = iVersion.ToString();
                }

                if (stAuthor == null && iProjectInfo != null && iProjectInfo.ContainsValue("Author"))
                    stAuthor = iProjectInfo.GetValue("Author") as String;

                if (stDescription == null && iProjectInfo != null && iProjectInfo.ContainsValue("Description"))
                    stDescription = iProjectInfo.GetValue("Description") as String;

                if (stVersion == null) stVersion = String.Empty;
                if (stAuthor == null) stAuthor = String.Empty;
                if (stDescription == null) stDescription = String.Empty;
            }

            // The profile and the timestamp are set even when there is no primary project; the
            // timestamp counts whole seconds since 1970-01-01 UTC.
            stProfile = APEnvironment.ProfileName;
            nLastModification = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Any exception during the lookup gives null, which GetApplicationInfo treats as having no
        /// project info.
        /// </summary>
        private static IProjectInfoObject GetProjectInfoObject(int nProjectHandle)
        {
            try {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);
                System.Diagnostics.Debug.Assert(metaObject != null);

                return metaObject.Object as IProjectInfoObject;
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Holds one area's content in a MemoryStream together with its header; positions are byte
        /// offsets counted from the start of that area's buffer.
        /// </summary>
        internal class CompactDownloadCodeArea
        {
            MemoryStream memstream = new MemoryStream();
            BinaryWriter binwriter;
            internal CompactDownloadHeader CDHeader;
            internal IArea4 area;

            public CompactDownloadCodeArea(bool bMotorola, IArea4 Area)
            {
                binwriter = new BinaryWriter(memstream);
                CDHeader = new CompactDownloadHeader(bMotorola);
                area = Area;
            }

            internal void Write(byte data)
            {
                binwriter.Write(data);
            }

            internal void Write(byte[] data)
            {
                binwriter.Write(data);
            }

            internal void Write(char[] data)
            {
                binwriter.Write(data);
            }

            internal void Write(byte[] data, Int32 index, Int32 count)
            {
                binwriter.Write(data, index, count);
            }

            /// <summary>
            /// Moves the position to the offset before writing, so data can overwrite existing
            /// bytes or extend the buffer past its end.
            /// </summary>
            internal void Write(byte[] data, Int64 Offset)
            {
                StreamPosition = Offset;
                Write(data);
            }

            internal void Write(uint data)
            {
                binwriter.Write(data);
            }

            internal Int32 Read(byte[] buffer, Int32 offset, Int32 count)
            {
                return (Int32)(binwriter.BaseStream.Read(buffer, offset, count));
            }

            internal Int64 StreamPosition
            {
                get { return binwriter.BaseStream.Position; }
                // The value is cast to Int32 before seeking.
                set { binwriter.Seek((Int32)(value), SeekOrigin.Begin); }
            }

            internal Int64 StreamLength
            {
                get { return binwriter.BaseStream.Length; }
            }

            /// <summary>
            /// Flushes the writer and returns a copy of the whole buffer, whatever the current
            /// position is.
            /// </summary>
            internal Byte[] Stream
            {
                get
                {
                    binwriter.Flush();
                    return (binwriter.BaseStream as MemoryStream).ToArray();
                }
            }

            /// <summary>
            /// Writes zero bytes until the position is a multiple of 4; for example, from position
            /// 21 it writes 3 bytes and stops at 24.
            /// </summary>
            internal void AlignContent()
            {
                byte nFill = 0;

                while ((StreamPosition % 4) != 0)
                {
                    binwriter.Write(nFill);
                    StreamPosition = binwriter.BaseStream.Position;
                }
            }

            /// <summary>
            /// Rounds the ASCII byte count up to a multiple of 4; for example, 5 bytes becomes 8
            /// and 8 stays 8.
            /// </summary>
            internal Int64 AlignedSize(string st)
            {
                Int64 strlength = System.Text.Encoding.ASCII.GetByteCount(st);
                if ((strlength % 4) != 0)
                    return strlength + (4 - (strlength % 4));
                return strlength;
            }

            /// <summary>
            /// The header is written with a zero CRC first, so the checksum is computed over a
            /// fixed placeholder, and then written again with the computed CRC.
            /// </summary>
            internal void UpdateHeader()
            {
                CDHeader.Crc = 0;
                CDHeader.Write(binwriter);
                UpdateCrc();
                CDHeader.Write(binwriter);
            }

            /// <summary>
            /// Checksums the entire buffer from position 0 in 256-byte blocks plus a final partial
            /// block; for example, 1000 bytes gives 3 blocks and an end size of 232.
            /// </summary>
            private void UpdateCrc()
            {
                CRCSum crc = new CRCSum();
                int blocksize = 256;
                int blocks = (int)(StreamLength / blocksize);
                int endsize = (int)(StreamLength - (blocks * blocksize));
                byte[] buffer = new byte[blocksize];
                Int64 pos = StreamPosition;

                StreamPosition = 0;
                for (int i = 0; i < blocks; i++)
                {
                    Read(buffer, 0, blocksize);
                    crc.CRC32Update(buffer, blocksize);
                }
                Read(buffer, 0, endsize);
                CDHeader.Crc = crc.CRC32Finish(buffer, endsize);

                // Throws unless the position saved before checksumming was at the end of the
                // buffer or the buffer holds only the header.
                if ((StreamLength != pos) && (StreamLength != CDHeader.HeaderSize))
                    throw new Exception();

                StreamPosition = pos;
            }

            /// <summary>
            /// Flushes the writer and returns the buffered length.
            /// </summary>
            internal UInt32 CopyTo(Stream destination)
            {
                binwriter.Flush();
                return (UInt32)(binwriter.BaseStream.Length);
            }

            /// <summary>
            /// Overwrites the 4-byte size field at OffsetAreaTable + Index * 8; for example, index
            /// 2 patches the bytes 16 to 19 of the table, and the previous position is restored
            /// afterwards.
            /// </summary>
            internal void SetAreaSize(int Index, byte[] size)
            {
                Int64 nOldPosition = StreamPosition;
                StreamPosition = CDHeader.OffsetAreaTable + (Index * 8);
                Write(size);
                StreamPosition = nOldPosition;
            }
        }  // end internal class CompactDownloadCodeArea
    }  // end internal class CompactDownloadStream
}
