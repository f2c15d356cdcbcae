/*
 * Parses the table of contents that follows the core dump header and turns each entry into a
 * section object for global data areas, call stacks, raw stacks or device logs. TableOfContents
 * reads an entry count, lets each TOCEntry read its descriptor and load its section by seeking to
 * the section's offset, then groups the valid sections by tag. Lookups return the first section
 * for a tag, the data area with a given index, or the section that contains a native pointer.
 * GlobalDataSection keeps an area's decoded bytes and serves bounds-checked reads, and
 * CallstackSection turns stack records into call stack entries.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CoreDump
{
    internal class TableOfContents
    {
        private SwappingBinaryReader _swappingBinReader = null;
        private int _pointerSize = 0;
        private LDictionary<TOC_TAGS, LList<ICoreDumpSection>> _entries = new LDictionary<TOC_TAGS,LList<ICoreDumpSection>>();
        private Guid _appGuid = Guid.Empty;

        /// <summary>
        /// ctor
        /// </summary>
        internal TableOfContents(Guid appGuid, SwappingBinaryReader swappingBinReader, int pointerSize)
        {
            _swappingBinReader = swappingBinReader;
            _pointerSize = pointerSize;
            _appGuid = appGuid;
        }

        internal void Load()
        {
            // The count is read at the current position, which LoadAllSections leaves right after
            // the header; the entry descriptors follow one after another.
            int count = _swappingBinReader.MetaReadInt32();
            for (int i = 0; i < count;i++)
            {
                TOCEntry entry = new TOCEntry(_appGuid, _pointerSize);
                entry.Load(_swappingBinReader);
                // Invalid entries are dropped, whether they were flagged in the file or marked
                // after a failed section load; a valid entry with an unrecognised tag is still
                // stored, with a null section.
                if (!entry.Invalid)
                {
                    if (!(_entries.ContainsKey(entry.Tag)))
                    {
                        // Several entries may share a tag, such as one AREA_DATA entry per data
                        // area, so each tag maps to a list kept in file order.
                        _entries[entry.Tag] = new LList<ICoreDumpSection>();
                    }
                    _entries[entry.Tag].Add(entry.Section);
                }
            }
        }

        internal ICoreDumpSection GetSection(TOC_TAGS tag)
        {
            
            // Returns the first section stored for the tag, or null when the tag has none.
            LList<ICoreDumpSection> l;
            _entries.TryGetValue(tag, out l);
            if ((l != null) && (l.Count > 0))
                return l[0];
            return null;
        }

        internal ICoreDumpSection GetSectionForArea(int area) 
        {
            LList<ICoreDumpSection> l;
            _entries.TryGetValue(TOC_TAGS.AREA_DATA, out l);
            if (l != null)
            {
                // TOCEntry creates every AREA_DATA section as a GlobalDataSection, so the cast
                // matches them; the first one with the requested area index wins.
                foreach (ICoreDumpSection cds in l)
                {
                    GlobalDataSection gdc = cds as GlobalDataSection;
                    if (gdc.AreaIndex == area)
                    {
                        return cds;
                    }
                }
            }
            return null;
        }

        internal IIECPointerDestination GetSectionFromIECPointer(Object pointer)
        {
            // Every stored section of every tag is tested; the first that implements
            // IIECPointerDestination and whose range contains the pointer is returned.
            foreach (KeyValuePair<TOC_TAGS, LList<ICoreDumpSection>> kvp in _entries)
            {
                foreach (ICoreDumpSection s in kvp.Value)
                {
                    if (s is IIECPointerDestination)
                    {
                        if ((s as IIECPointerDestination).IsPointerInsideSection(pointer))
                        {
                            return s as IIECPointerDestination; 
                        }
                    }
                }
            }
            return null; //nothing found...
        }
    }

    /// <summary>
    /// Reads one table entry, made of a flag byte, a tag, and the offset and size of the section's
    /// content, and builds the section that matches the tag.
    /// </summary>
    internal class TOCEntry
    {
        //meta
        TOC_TAGS _tag;
        TocEntryFlags _flags;
        ICoreDumpSection _section = null;
        int _pointerSize = 0;
        private Guid _appGuid = Guid.Empty;

        /// <summary>
        /// ctor
        /// </summary>
        internal TOCEntry(Guid appGuid, int pointerSize)
        {
            _appGuid = appGuid;
            _pointerSize = pointerSize;
        }

        /// <summary>
        /// Inits Members from the content of the CoreDump
        /// </summary>
        /// <param name="binReader"></param>
        internal void Load(SwappingBinaryReader binReader)
        {
            uint size = 0;
            uint offset = 0;
            long oldpos = -1;
            try
            {
                _flags = (TocEntryFlags)binReader.ReadByte();
                _tag = (TOC_TAGS)binReader.MetaReadUInt32();
                offset = binReader.MetaReadUInt32();
                size = binReader.MetaReadUInt32();
                // An entry flagged invalid in the file has no content to load, so only its
                // descriptor is consumed.
                if (Invalid) 
                    return;//no content
                
                // Section loads seek to their own offset, so the position just after the
                // descriptor is saved and restored below, which keeps the next entry's descriptor
                // next in line.
                oldpos = binReader.Position;
                switch (_tag)
                {
                    case TOC_TAGS.AREA_DATA:
                        _section = new GlobalDataSection(binReader, _flags, offset, size, _pointerSize);
                        break;
                    case TOC_TAGS.CALLSTACK:
                        _section = new CallstackSection(binReader, _flags, offset, size, _appGuid);
                        break;
                    case TOC_TAGS.RAWSTACK:
                        _section = new RawStackSection(binReader, _flags, offset, size, _pointerSize);
                        break;
                    case TOC_TAGS.DEVICE_LOG:
                        _section = new DeviceLogSection(binReader, _flags, offset, size);
                        break;
                }
                if (_section != null)
                {
                    _section.Load();
                }
                binReader.Position = oldpos;
            }
            catch (Exception)
            {
                // After an exception in a section load the position is restored, so later entries
                // are read in sequence.
                _flags = TocEntryFlags.Invalid;
                _section = null;
                // If the descriptor itself could not be read, oldpos is still -1 and the position
                // stays where the failure happened.
                if (oldpos >= 0)
                    binReader.Position = oldpos;
            }
        }

        #region TOCEntry properties	

        internal TOC_TAGS Tag
        {
            get { return _tag; }
        }

        internal ICoreDumpSection Section
        {
            get { return _section; }
        }

        internal bool Invalid
        {
            // Bit 0 of the flag byte marks the entry invalid; the catch block in Load sets the
            // flags to Invalid for entries whose section failed to load.
            get { return (((int)_flags & 0x01) != 0); }
        }

        #endregion //TOCEntry properties	
    }

    /// <summary>
    /// Base class for sections
    /// </summary>
    internal class CoreDumpSection : ICoreDumpSection
    {
        //common members for tochentryinfo and toc entry...
        private uint _offset = 0;
        private uint _size = 0;
        private TocEntryFlags _flags;
        private SwappingBinaryReader _binReader = null;

        /// <summary>
        /// ctor
        /// </summary>
        internal CoreDumpSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size)
        {
            _offset = offset;
            _size = size;
            _flags = flags;
            _binReader = binReader;

        }

        /// <summary>
        /// Subclasses override this to read their content starting at Offset; the base class reads
        /// nothing.
        /// </summary>
        public virtual void Load()
        {
            //no impl in base class;
        }

        #region Properties
        protected uint Size
        {
            get { return _size; }
        }

        protected uint Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }


        protected SwappingBinaryReader BinReader
        {
            get { return _binReader; }
        }

        protected bool HasFlag(TocEntryFlags flag)
        {
            // True if any bit of the given flag is set in the entry's flag byte.
            return (((byte)_flags & (byte)flag) != 0);
        }
        #endregion Properties
    }

    /// <summary>
    /// represents a global data area
    /// </summary>
    internal class GlobalDataSection : CoreDumpSection, IIECPointerDestination
    {
        //it simply holds global data information,
        //meta
        private int _pointerSize = 0;
        //Data....
        private byte[] _data = null;
        /// <summary>
        /// Starts as the size stored in the dump and is then replaced by the value the decoder
        /// returns; that value bounds GetRawData and the pointer range.
        /// </summary>
        private uint _areaSize = 0;
        private int _areaIndex = -1;
        /// <summary>
        /// Holds a uint for 4-byte pointers and a ulong otherwise; a value of 0 makes
        /// IsPointerInsideSection reject every pointer.
        /// </summary>
        private dynamic _areaStartAddress = 0;
        private ICompression _compression = null;

        /// <summary>
        /// ctor
        /// </summary>
        internal GlobalDataSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size, int pointerSize)
                : base(binReader, flags, offset, size)
        {
            _pointerSize = pointerSize; 
            _compression = new RLECompression();

        }

        /// <summary>
        /// Loads the data of this class from the content of the binaryReader and decompresses data
        /// </summary>
        public override void Load()
        {
            // Content layout is the area index, the area size, a start address of pointer size,
            // and then the compressed bytes, which the RLE decoder reads through the wrapped
            // BinaryReader.
            BinReader.Position = Offset;
            _areaIndex = BinReader.MetaReadInt32();
            _areaSize = BinReader.MetaReadUInt32();
            if (_pointerSize == 4)
            {
                _areaStartAddress = BinReader.MetaReadUInt32();
            }
            else
            {
                _areaStartAddress = BinReader.MetaReadUInt64();
            }
            _data = new byte[_areaSize];
            _areaSize = _compression.Decode(_data, BinReader.BinReader);
        }

        #region IGlobalDataSection
        /// <summary>
        /// return the data without comp_status and comp_length...
        /// </summary>
        /// <param name="aiw"></param>
        /// <returns></returns>
        internal byte[] GetRawData(AddressInfoWrapper aiw)
        {
            byte[] retVal = null;
            IAbsoluteAddressInfo aai = aiw.AddressInfo as IAbsoluteAddressInfo; 
            // A BitOffset of 255 means a whole value of aiw.Size bytes; any other value selects
            // one bit of the byte at Offset. For example, byte 0x28 with BitOffset 3 gives (0x28
            // >> 3) & 1 = 1.
            if (aai.BitOffset != 255)
            {
                retVal = GetRawData(aai.Offset, 1);
                if (retVal.Length > 0)
                {
                    retVal[0] = (byte)((retVal[0] >> aai.BitOffset) & 0x1);//isolate bit...
                }
            }
            else
            {
                retVal = GetRawData(aai.Offset, aiw.Size);
            }
            return retVal;
        }

        internal byte[] GetRawData(int offset, int size)
        {
            // The sums are done in long so that a large offset plus size cannot wrap. For example,
            // offset 10 and size 4 in a 12-byte area give 14 > 12 and an empty result; callers get
            // an empty array rather than an exception.
            if ((_data == null) || (offset < 0) || (size < 0) || (((long)offset + size) > _areaSize) || (((long)offset + size) > _data.Length))
            {
                return new byte[] { };//empty...
            }
            byte[] retVal = new byte[size];
            Array.Copy(_data, offset, retVal, 0, size);
            return retVal;
        }

        internal int AreaIndex
        {
            get { return _areaIndex; }
        }
        #endregion //IGlobalDataSection (internal)

        #region IIECPointerDestination
        public bool IsPointerInsideSection(Object pointerValue)
        {
            // The comparison with 0 works for either stored type because the field is dynamic.
            if (_areaStartAddress == 0)//in that case there is no use to resolve that pointer
                return false;

            // With 4-byte pointers, a start of 0x1000 and an area size of 0x100 accept pointers
            // 0x1000 through 0x10FF.
            if (_pointerSize == 4)
            {
                uint ptrVal = Convert.ToUInt32(pointerValue);
                uint areaStartAddress = Convert.ToUInt32(_areaStartAddress);
                // The upper bound is exclusive, so a pointer one past the end belongs to the
                // following area; GetRawData still rejects reads beyond the data.
                return ((ptrVal >= areaStartAddress) && (ptrVal < (areaStartAddress+_areaSize)));
            }
            else
            {
                ulong ptrVal =Convert.ToUInt64(pointerValue);
                ulong areaStartAddress = Convert.ToUInt64(_areaStartAddress);
                return ((ptrVal >= areaStartAddress) && (ptrVal < (areaStartAddress + _areaSize)));
            }
        }
        
        public byte[] DeRefPointer(Object nativePointer, int offset, int size)
        {
            // pOff becomes the byte index into _data, which is the pointer minus the area start
            // plus the caller's offset; for example, start 0x2000, pointer 0x2010 and offset 4
            // give 20.
            long pOff = -1;
            if (_pointerSize == 4)
            {
                uint areaStartAddress = Convert.ToUInt32(_areaStartAddress);
                uint ptrAddress = Convert.ToUInt32(nativePointer);
                // Subtracting in long lets a pointer below the area start give a negative index,
                // which the range check below rejects.
                pOff = (long)ptrAddress - (long)areaStartAddress;
            }
            else
            {
                ulong areaStartAddress = Convert.ToUInt64(_areaStartAddress);
                ulong ptrAddress = Convert.ToUInt64(nativePointer);
                // In ulong arithmetic a pointer below the start would wrap, so such a pointer, and
                // any distance beyond int range, is rejected before converting.
                if ((ptrAddress < areaStartAddress) || ((ptrAddress - areaStartAddress) > (ulong)int.MaxValue))
                {
                    return new byte[] { };//empty...
                }
                pOff = (long)(ptrAddress - areaStartAddress);
            }
            pOff += offset;
            // The index must fit in an int for GetRawData, which then checks the size against the
            // area.
            if ((pOff < 0) || (pOff > int.MaxValue))
            {
                return new byte[] { };//empty...
            }
            return GetRawData((int)pOff, size);
        }

        #endregion //IIECPointerDestination
    }

    /// <summary>
    /// Holds callstack information... callstack entry objects are provided by this class...
    /// the location on the stack is also resolved...
    /// </summary>
    internal class CallstackSection : CoreDumpSection
    {
        private LList<CallStackEntry> _callStackList = new LList<CallStackEntry>();
        private Guid _appGuid = Guid.Empty;
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="binReader">to read the content of the CoreDump</param>
        /// <param name="flags">flags of this entry</param>
        /// <param name="offset">offset of this entry</param>
        /// <param name="size">size of this entry</param>
        /// <param name="appGuid">application, needed to resolve data locations</param>
        internal CallstackSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size, Guid appGuid)
                : base(binReader, flags, offset, size)
        {
            _appGuid = appGuid;
        }

        public override void Load()
        {
            ILanguageModelUtilities2 lmUtils = (ILanguageModelUtilities2)Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ILanguageModelUtilities).FullName);

            BinReader.Position = Offset;
            // Records are read back to back until the position reaches the end of the section's
            // Size bytes.
            uint endOffset = Offset + Size;
            while (BinReader.Position < endOffset)
            {
                // Each record holds two data locations, each a 16-bit compiler index and a 32-bit
                // intermediate offset, followed by a 64-bit native stack value; that is 20 bytes,
                // so a 60-byte section yields 3 entries.
                ushort compilerIndex = BinReader.MetaReadUInt16();
                int intermediateOffset = BinReader.MetaReadInt32();
           


                DataLocation dl_1 = new DataLocation(compilerIndex, intermediateOffset);
                
                //Read next data location
                compilerIndex = BinReader.MetaReadUInt16();
                intermediateOffset = BinReader.MetaReadInt32();

                DataLocation dl_2 = new DataLocation(compilerIndex, intermediateOffset);
                //retrieve values for this DL
                
                ulong unneeded = BinReader.NativeReadUInt64();//Native stack entry


                IDataLocationInformation dli = null;
                // Location details are resolved only when the utilities exist and their compile
                // utilities implement ICompileUtilities2; otherwise the entry is stored with null
                // details.
                if (lmUtils != null && lmUtils.CompileUtils is PELTELOR.ElreVia.LanguageModelUtilities.ICompileUtilities2)
                {
                    dli = (lmUtils.CompileUtils as ICompileUtilities2).GetInformationForDataLocation(_appGuid, dl_1, dl_2, true);
                }
                _callStackList.Add(new CallStackEntry(dl_1, dl_2, unneeded, dli));
            }
        }

        public CallStackEntry[] CallStackList
        {
            // Returns the entries as an array in the order they were read.
            get { return _callStackList.ToArray(); }
        }
    }
}
