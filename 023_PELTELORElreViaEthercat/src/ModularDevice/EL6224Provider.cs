/*
 * Builds the EtherCAT process-data and startup-parameter profile of an EL6224 from its project
 * device object. CreateProfile clears and refills two lists held by the instance and returns the
 * instance itself, so PDOList and SDOList read back the result of the latest call. It first adds
 * two fixed diagnostic input PDOs. Then, for each module GUID found on an adapter of a non-child
 * connector, it derives the port's input and output bit sizes from its parameters and adds one PDO
 * for each direction that has data, a 20-byte complete-access SDO describing the port, and gap
 * entries that round each PDO up to 16 bits. DictionaryObject, SDO and PDO are plain property
 * holders for these entries.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Ethercat.EL6224;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
    /// <summary>
    /// Creation of profiles for all supported EL6224 variants
    /// </summary>
    [TypeGuid("{C8D66277-913C-4fb3-BF6F-C5B6516ED982}")]
    public class EL6224Provider : IModularDeviceProfileFactory, IModularDeviceProfile
    {
        #region IModularDeviceProfileFactory-Implementation
        /// <summary>
        /// Any exception thrown while building is swallowed by the empty catch, so the caller gets
        /// this instance with whatever PDOs and SDOs were added before the failure. A null device,
        /// or a device without a MetaObject, yields empty lists.
        /// </summary>
        public IModularDeviceProfile CreateProfile(IDeviceObject device)
        {
            try
            {
                _liPDOs.Clear();
                _liSDOs.Clear();

                if (device == null || device.MetaObject == null)
                    return this;

                #region DeviceState
                // First fixed input PDO, 16 bits in all, made of an 8-bit gap, a 4-bit gap, a
                // 1-bit entry at 0xF101:0x0D, a 2-bit gap and a 1-bit entry at 0xF101:0x10.
                // Entries are mapped in list order, so this order fixes each bit's position.
                PDO pDeviceDiag = new PDO();
                pDeviceDiag.Index = 0x1A05;
                pDeviceDiag.SubIndex = 0;
                pDeviceDiag.Name = "DeviceState Inputs Device";
                pDeviceDiag.IOType = EthercatPDOType.Input;
                pDeviceDiag.IsMandatory = true;
                pDeviceDiag.IsMappingVisible = true;

                DictionaryObject dicDevDiag = new DictionaryObject();
                dicDevDiag.Index = 0;
                dicDevDiag.SubIndex = 0;
                dicDevDiag.Name = string.Empty;
                dicDevDiag.BitSize = 8;
                pDeviceDiag.Entries.Add(dicDevDiag);

                dicDevDiag = new DictionaryObject();
                dicDevDiag.Index = 0;
                dicDevDiag.SubIndex = 0;
                dicDevDiag.Name = string.Empty;
                dicDevDiag.BitSize = 4;
                pDeviceDiag.Entries.Add(dicDevDiag);

                dicDevDiag = new DictionaryObject();
                dicDevDiag.Index = 0xF101;
                dicDevDiag.SubIndex = 0xD;
                dicDevDiag.Name = "Device Diag";
                dicDevDiag.BitSize = 1;
                dicDevDiag.Type = EthercatType.Bit;
                pDeviceDiag.Entries.Add(dicDevDiag);

                dicDevDiag = new DictionaryObject();
                dicDevDiag.Index = 0;
                dicDevDiag.SubIndex = 0;
                dicDevDiag.Name = string.Empty;
                dicDevDiag.BitSize = 2;
                pDeviceDiag.Entries.Add(dicDevDiag);

                dicDevDiag = new DictionaryObject();
                dicDevDiag.Index = 0xF101;
                dicDevDiag.SubIndex = 0x10;
                dicDevDiag.Name = "Device State";
                dicDevDiag.BitSize = 1;
                dicDevDiag.Type = EthercatType.Bit;
                pDeviceDiag.Entries.Add(dicDevDiag);

                _liPDOs.Add(pDeviceDiag);
                #endregion

                #region Diag
                // Second fixed input PDO, made of four 8-bit USINT entries at 0xF100 with
                // subindexes 1 to 4, each named from its subindex; for example, the first pass
                // gives subindex 1 and the name "State Ch1".
                PDO pDiag = new PDO();
                pDiag.Index = 0x1A04;
                pDiag.SubIndex = 0;
                pDiag.Name = "DeviceState Inputs";
                pDiag.IOType = EthercatPDOType.Input;
                pDiag.IsMandatory = true;
                pDiag.IsMappingVisible = true;
                for (int nPort = 0; nPort < 4; ++nPort)
                {

                    dicDevDiag = new DictionaryObject();
                    dicDevDiag.Index = 0xF100;
                    dicDevDiag.SubIndex = (ushort)(nPort + 1);
                    dicDevDiag.Name = "State Ch" + dicDevDiag.SubIndex;
                    dicDevDiag.BitSize = 8;
                    dicDevDiag.Type = EthercatType.USINT;
                    pDiag.Entries.Add(dicDevDiag);
                }

                _liPDOs.Add(pDiag);
                #endregion

                #region ParamSet
                // Starts empty, so a device with no adapters gets no port PDOs or SDOs. Each
                // adapter of a non-child connector assigns in turn, so only the last adapter's
                // module list is used.
                Guid[] modules = new Guid[0];
                foreach (IConnector c in device.Connectors)
                {
                    if(c.ConnectorRole != ConnectorRole.Child)
                        foreach (IAdapter adapter in c.Adapters)
                        {
                            modules = adapter.Modules;
                        }
                }

                foreach (Guid module in modules)
                {
                    // Each module GUID is resolved through the object manager within the device's
                    // project. Modules that cannot be read, or that are not devices, are skipped
                    // and get neither PDO nor SDO.
                    IMetaObject deviceMOPort = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, module);
                    if (deviceMOPort == null)
                        continue;
                    if (!(deviceMOPort.Object is IDeviceObject))
                        continue;

                    // The object's Index is treated as a zero-based port number that offsets every
                    // index below. For example, Index 2 gives PDOs 0x1A02 and 0x1602, objects
                    // 0x6020 and 0x7020, SDO 0x8020 and the name "IO-Link Port3".
                    int nPortNumber = deviceMOPort.Index;

                    PDO pIn = null;
                    PDO pOut = null;
                    uint nInSize = 0;
                    uint nOutSize = 0;

                    IDeviceObject portDevice = deviceMOPort.Object as IDeviceObject;
                    foreach (IConnector port in portDevice.Connectors)
                    {
                        // Sizes in bits come from parameters 1011 (input) and 1012 (output) when
                        // present. A failed TryParse sets the size to 0.
                        if (port.HostParameterSet.Contains(1011L))
                            uint.TryParse(port.HostParameterSet.GetParameter(1011L).Value, out nInSize);

                        if (port.HostParameterSet.Contains(1012L))
                            uint.TryParse(port.HostParameterSet.GetParameter(1012L).Value, out nOutSize);

                        // Fallback when both sizes are zero: each parameter with a channel type
                        // adds the bitLength sub-element of the parameter whose Id is one higher.
                        // A missing neighbour or sub-element counts as 0 bits.
                        if (nInSize == 0 && nOutSize == 0)
                        {
                            foreach (IParameter item in port.HostParameterSet)
                            {
                                if (item.ChannelType != ChannelType.None)
                                {
                                    uint bitLength = 0;
                                    uint bitOffset = 0;
                                    IParameter parent = port.HostParameterSet.GetParameter(item.Id + 1);
                                    if (parent != null)
                                    {
                                        IDataElement peBitLength = parent.SubElements["bitLength"];
                                        if (peBitLength != null)
                                            uint.TryParse(peBitLength.Value, out bitLength);
                                        IDataElement peBitOffset = parent.SubElements["bitOffset"];
                                        if (peBitOffset != null)
                                            uint.TryParse(peBitOffset.Value, out bitOffset);
                                    }
                                    if (item.ChannelType == ChannelType.Input)
                                        nInSize += bitLength;
                                    if (item.ChannelType == ChannelType.Output)
                                        nOutSize += bitLength;
                                }
                            }
                        }

                        #region modulare PDO
                        // Each direction that has data gets one PDO holding a single Bit-typed
                        // entry at subindex 1, whose BitSize is the whole port size. IsFixed is
                        // false here, while the diagnostic PDOs keep the default true.
                        if (nInSize > 0)
                        {
                            pIn = new PDO();
                            pIn.Index = (uint)(0x1A00 + nPortNumber);
                            pIn.SubIndex = 0;
                            pIn.Name = "IO-Link Port" + (nPortNumber + 1);
                            pIn.IOType = EthercatPDOType.Input;
                            pIn.IsFixed = false;
                            pIn.IsMandatory = true;
                            _liPDOs.Add(pIn);

                            DictionaryObject dicIn = new DictionaryObject();
                            dicIn.Index = (uint)(0x6000 + nPortNumber * 0x10);
                            dicIn.SubIndex = 1;
                            dicIn.Name = "Process data";
                            dicIn.BitSize = nInSize;
                            dicIn.Type = EthercatType.Bit;
                            pIn.Entries.Add(dicIn);
                        }

                        if (nOutSize > 0)
                        {
                            pOut = new PDO();
                            pOut.Index = (uint)(0x1600 + nPortNumber);
                            pOut.SubIndex = 0;
                            pOut.Name = "IO-Link Port" + (nPortNumber + 1);
                            pOut.IOType = EthercatPDOType.Output;
                            pOut.IsFixed = false;
                            pOut.IsMandatory = true;
                            _liPDOs.Add(pOut);

                            DictionaryObject dicOut = new DictionaryObject();
                            dicOut.Index = (uint)(0x7000 + nPortNumber * 0x10);
                            dicOut.SubIndex = 1;
                            dicOut.Name = "Process data";
                            dicOut.BitSize = nOutSize;
                            dicOut.Type = EthercatType.Bit;
                            pOut.Entries.Add(dicOut);
                        }
                        #endregion
                        
                    }

                    #region CompleteAccess

                    // One complete-access SDO is added for every resolved port, even when both
                    // sizes are 0; in that case its 20 data bytes stay zero.
                    SDO sdoCa = new SDO();
                    sdoCa.Index = (uint)0x8000 + (uint)nPortNumber * 0x10;
                    sdoCa.SubIndex = 1;
                    sdoCa.Name = "Object " + sdoCa.Index.ToString("X");
                    sdoCa.Type = EthercatType.SDO;

                    byte[] abValue = new byte[20];

                    if (nOutSize > 0 || nInSize > 0)
                    {
                        uint nVendorID = 0;
                        uint nDeviceID = 0;
                        uint nCycleTime = 2300;
                        uint nPhysics = 2;
                        bool bSioSupported = false;
                        byte nUpdateMode = 0;

                        // Parameter 1003 supplies the port settings. The defaults (cycle 2300,
                        // physics 2, no SIO, IDs 0) survive only when a sub-element is missing,
                        // because a present but unparsable value makes TryParse write 0 or false.
                        foreach (IConnector port in portDevice.Connectors)
                        {
                            if (port.HostParameterSet.Contains(1003L))
                            {
                                IParameter ipOutput = port.HostParameterSet.GetParameter(1003L);
                                if (ipOutput.SubElements.Contains("VendorID"))
                                    uint.TryParse(ipOutput.SubElements["VendorID"].Value, out nVendorID);
                                if (ipOutput.SubElements.Contains("DeviceID"))
                                    uint.TryParse(ipOutput.SubElements["DeviceID"].Value, out nDeviceID);
                                if (ipOutput.SubElements.Contains("CycleTime"))
                                    uint.TryParse(ipOutput.SubElements["CycleTime"].Value, out nCycleTime);
                                if (ipOutput.SubElements.Contains("Physics"))
                                    uint.TryParse(ipOutput.SubElements["Physics"].Value, out nPhysics);
                                if (ipOutput.SubElements.Contains("SioSupported"))
                                    bool.TryParse(ipOutput.SubElements["SioSupported"].Value, out bSioSupported);

                                // Only connectors of module type 162 or 163 set the update mode
                                // (16 or 17). If none matches, the shorter layout in the else
                                // branch is written, even when parameter 1003 was read.
                                if (port.ModuleType == 162)
                                    nUpdateMode = 16;
                                if (port.ModuleType == 163)
                                    nUpdateMode = 17;
                            }
                        }

                        if (nUpdateMode > 0)
                        {
                            // Bytes 0–3 take the device ID and bytes 4–7 the vendor ID, in the
                            // platform byte order used by BitConverter. Byte 8 holds the update
                            // mode, byte 9 holds flags (bit 0 for SIO supported, bit 7 when
                            // Physics is 1), byte 10 the converted cycle time and byte 11 zero.
                            byte[] abVendorID = BitConverter.GetBytes(nVendorID);
                            byte[] abDeviceID = BitConverter.GetBytes(nDeviceID);

                            abDeviceID.CopyTo(abValue, 0);
                            abVendorID.CopyTo(abValue, 4);
                            abValue[8] = nUpdateMode;
                            if (bSioSupported)
                                abValue[9] |= 1;

                            if (nPhysics == 1)
                                abValue[9] |= 128;

                            // Dividing as decimal keeps the fraction, so the default 2300 becomes
                            // 2.3 before EL6224Helper.ConvertCycleTimeToByte packs it into one
                            // byte.
                            decimal dClCycle = nCycleTime / ((decimal)1000);
                            abValue[10] = EL6224Helper.ConvertCycleTimeToByte(dClCycle);
                            abValue[11] = 0;

                            //bitlength
                            if (nInSize > 0)
                            {
                                // Sizes up to 31 bits are stored directly in the low five bits.
                                // Larger sizes set bit 7 and store the byte count minus one: 40
                                // bits gives (40+7)/8-1 = 4, so byte 12 becomes 128+4 = 132. Bit 6
                                // is added when SIO is supported; byte 13 is built the same way
                                // for output.
                                if (nInSize > 31)
                                    abValue[12] = (byte)(128 + (((nInSize + 7) / 8 - 1) & 31));
                                else
                                    abValue[12] = (byte)(nInSize & 31);

                                if (bSioSupported)
                                    abValue[12] |= 64;
                            }

                            if (nOutSize > 0)
                            {
                                if (nOutSize > 31)
                                    abValue[13] = (byte)(128 + (((nOutSize + 7) / 8 - 1) & 31));
                                else
                                    abValue[13] = (byte)(nOutSize & 31);

                                if (bSioSupported)
                                    abValue[13] |= 64;
                            }

                            // Byte 18 is 3 whenever an update mode was found.
                            abValue[18] = 3;
                        }
                        else
                        {
                            // Without an update mode, only bytes 12 and 13 are set (size masked to
                            // its low five bits, no byte-count form), plus byte 18. Byte 18 is 1
                            // for input only and 2 whenever output data exists, because the output
                            // check runs last and overwrites it.
                            if (nInSize > 0)
                            {
                                abValue[12] = (byte)(nInSize & 31);
                                abValue[18] = 1;
                            }
                            if (nOutSize > 0)
                            {
                                abValue[13] = (byte)(nOutSize & 31);
                                abValue[18] = 2;
                            }
                        }
                    }

                    sdoCa.Data = abValue;
                    // BitSize follows from the data length, so 20 bytes give 160 bits.
                    sdoCa.BitSize = GetBitSize(sdoCa);
                    sdoCa.IsCompleteAccess = true;
                    _liSDOs.Add(sdoCa);
                    #endregion

                    #region padding bis auf komplettes Byte
                    // Pads each PDO first to a whole byte and then to 16 bits with unnamed gap
                    // entries, adding each gap to the running size. For 5 bits, the pass with 8
                    // adds 3 to reach 8 and the pass with 16 adds 8 to reach 16; for 12 bits only
                    // 4 are added. The loop runs for i = 1 and 2 and stops when i reaches 4.
                    if (nInSize > 0)
                    {
                        for (int i = 1; i <= 2; i *= 2)
                        {
                            uint size = (uint)(i * 8);

                            if (nInSize % size != 0)
                            {
                                DictionaryObject dicIn = new DictionaryObject();
                                dicIn.Index = 0;
                                dicIn.SubIndex = 0;
                                dicIn.Name = string.Empty;
                                dicIn.BitSize = size - (nInSize % size);
                                nInSize += dicIn.BitSize;
                                pIn.Entries.Add(dicIn);
                            }
                        }
                    }
                    if (nOutSize > 0)
                    {
                        for (int i = 1; i <= 2; i *= 2)
                        {
                            uint size = (uint)(i * 8);

                            if (nOutSize % size != 0)
                            {
                                DictionaryObject dicIn = new DictionaryObject();
                                dicIn.Index = 0;
                                dicIn.SubIndex = 0;
                                dicIn.Name = string.Empty;
                                dicIn.BitSize = size - (nOutSize % size);
                                nOutSize += dicIn.BitSize;
                                pOut.Entries.Add(dicIn);
                            }
                        }
                    }
                    #endregion
                }
                #endregion
            }
            catch
            {
            }

            return this;
        }

        /// <summary>
        /// For the SDO type, the size is the length of Data in bits, and Data must be a byte array
        /// or the cast throws. Other types use the fixed table below.
        /// </summary>
        private uint GetBitSize(ISDO sdo)
        {
            if (sdo.Type == EthercatType.SDO)
                return (uint)((byte[])sdo.Data).Length * 8;
            else
                return GetBitSize(sdo.Type);
        }

        /// <summary>
        /// Maps the basic types to their bit widths; any other type throws.
        /// </summary>
        private uint GetBitSize(EthercatType ethercatType)
        {
            switch (ethercatType)
            {
                case EthercatType.BOOL:
                    return 1;
                case EthercatType.Bit:
                    return 1;
                case EthercatType.USINT:
                    return 8;
                case EthercatType.UINT:
                    return 16;
                case EthercatType.UDINT:
                    return 32;
                default:
                    throw new Exception("Unkown datatype");
            }
        }
        #endregion

        #region IModularDeviceProfile-Implementation
        /// <summary>
        /// Returns the instance's own list rather than a copy, so it reflects the latest
        /// CreateProfile call.
        /// </summary>
        public List<IPDO> PDOList
        {
            get { return _liPDOs; }
        }

        public List<ISDO> SDOList
        {
            get { return _liSDOs; }
        }
        #endregion

        #region private members
        /// <summary>
        /// Created once and refilled by each CreateProfile, so the properties never return null.
        /// </summary>
        List<IPDO> _liPDOs = new List<IPDO>();
        List<ISDO> _liSDOs = new List<ISDO>();
        #endregion
    }

    /// <summary>
    /// Holds one object-dictionary entry. An entry with index 0, subindex 0 and an empty name
    /// serves in CreateProfile as an unnamed gap of BitSize bits.
    /// </summary>
    class DictionaryObject : IDictionaryObject
    {
        #region constructors
        public DictionaryObject()
        {
        }

        public DictionaryObject(uint index, ushort subIndex)
        {
            this.index = index;
            this.subIndex = subIndex;
        }
        #endregion constructors

        #region IDictionaryObject-Implementation
        public uint Index
        {
            get { return index; }
            set { index = value; }
        }

        public ushort SubIndex
        {
            get { return subIndex; }
            set { subIndex = value; }
        }

        public EthercatType Type
        {
            get { return type; }
            set { type = value; }
        }

        public uint BitSize
        {
            get { return bitSize; }
            set { bitSize = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        #endregion
        #region private members
        uint index;
        ushort subIndex;
        EthercatType type;
        uint bitSize;
        string name;
        #endregion
    }

    /// <summary>
    /// A dictionary entry with a data payload. CreateProfile stores a byte array in Data, which
    /// GetBitSize relies on, and sets IsCompleteAccess.
    /// </summary>
    class SDO : DictionaryObject, ISDO
    {
        #region constructors
        public SDO()
        {
        }

        public SDO(uint index, ushort subIndex) :
            base(index, subIndex)
        {
        }
        #endregion
        #region ISDO-Implementation
        public bool IsCompleteAccess
        {
            get { return isCompleteAccess; }
            set { isCompleteAccess = value; }
        }

        public object Data
        {
            get { return data; }
            set { data = value; }
        }
        #endregion

        #region private members
        bool isCompleteAccess;
        object data;
        #endregion
    }

    /// <summary>
    /// A mapping object whose Entries are laid out in list order. New instances default to IsFixed
    /// and IsMandatory true and IsMappingVisible false; the diagnostic PDOs set visibility, while
    /// the port PDOs clear IsFixed.
    /// </summary>
    class PDO : DictionaryObject, IPDO3, IPDO2, IPDO
    {
        #region constructors
        public PDO()
        {
        }

        /// <summary>
        /// Only the index is set; subindex, type and name keep their defaults.
        /// </summary>
        public PDO(uint index)
        {
            Index = index;
        }
        #endregion
        #region IPDO-Implementation

        public void CreateEntry(uint index, ushort subindex, string name, Type dataType)
        {
        }

        public List<IDictionaryObject> Entries
        {
            get { return entries; }
            set { entries = value; }
        }

        public EthercatPDOType IOType
        {
            get { return ioType; }
            set { ioType = value; }
        }

        public bool IsFixed
        {
            get { return _bIsFixed; }
            set{_bIsFixed = value;}
        }

        public bool IsMandatory
        {
            get { return _bIsMandatory; }
            set { _bIsMandatory = value; }
        }

        public bool IsMappingVisible
        {
            get { return _bIsMappingVisible; }
            set { _bIsMappingVisible = value; }
        }
        #endregion IPDO-Implementation

        #region private members
        List<IDictionaryObject> entries = new List<IDictionaryObject>();
        EthercatPDOType ioType;
        bool _bIsFixed = true;
        bool _bIsMandatory = true;
        bool _bIsMappingVisible;
        #endregion private members
   }
}
