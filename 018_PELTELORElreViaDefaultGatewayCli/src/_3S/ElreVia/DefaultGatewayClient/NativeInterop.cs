/*
 * Declares the managed side of the native GWClient.dll gateway client. It holds the structs that
 * carry parameters, node addresses, peer addresses and data buffers across P/Invoke, the extern
 * entry points, a helper that turns native ERROR codes into managed exceptions, and IAsyncResult
 * types for the Begin/End call pairs. Structs with an IntPtr field own unmanaged memory that
 * Dispose frees with Marshal.FreeHGlobal. Each asynchronous native call takes a ref ASYNCRESULT,
 * which the async result classes keep in a field so the Begin and End calls can share it.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;
using PELTELOR.ElreVia.Core.Online;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
    //-------------------------------------------------------------------------

    [SecuritySafeCritical]
    internal struct PARAMETER
    {
        public uint dwParamId;	// Parameter ID
        public uint dwType;	// Parameter Typ
        /// <summary>
        /// Unmanaged buffer owned by this struct. Dispose frees it with Marshal.FreeHGlobal, so it
        /// must be zero or come from Marshal.AllocHGlobal.
        /// </summary>
        public IntPtr pValue;	// Adresse vom aktuellen Wert
        /// <summary>
        /// Frees the value buffer and zeroes the pointer, so a second call on the same variable
        /// does nothing. Because this is a struct, a copy keeps the old pointer, so only one copy
        /// should ever be disposed.
        /// </summary>
        public void Dispose ()
        {
            if (this.pValue != IntPtr.Zero)
            {
                Marshal.FreeHGlobal (this.pValue);
                pValue = IntPtr.Zero;
            }
        }
    }

    [SecuritySafeCritical]
    internal struct PARAMLIST
    {
        /// <summary>
        /// Number of entries in paramsList that Dispose walks.
        /// </summary>
        public int nNumParams;	// Anzahl der Parameter
        /// <summary>
        /// ByValArray with SizeConst 1 lays out exactly one PARAMETER inline when the struct is
        /// marshalled, whatever the managed array length.
        /// </summary>
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 1)]
        public PARAMETER[] paramsList;	// Zeiger auf Liste von Parametern
        /// <summary>
        /// Calls Dispose on each of the first nNumParams elements through the array index, so each
        /// stored element's pointer is freed and zeroed in place. nNumParams must not exceed
        /// paramsList.Length, or the loop throws IndexOutOfRangeException.
        /// </summary>
        public void Dispose ()
        {
            if (paramsList != null)
            {
                for (int i = 0; i < nNumParams; i++)
                {
                    paramsList [i].Dispose ();
                }
            }
        }
    }

    //-------------------------------------------------------------------------

    [SecuritySafeCritical]
    internal struct NODEADDR : IDisposable
    {
        /// <summary>
        /// Points to usLength address components of two bytes each, so 2 * usLength bytes are read
        /// from it.
        /// </summary>
        public IntPtr address;	// Adresse
        public ushort usLength;	// Anzahl der Bytes
        /// <summary>
        /// Frees the address buffer and zeroes the pointer. As with the other structs, disposing
        /// two copies would free the same memory twice.
        /// </summary>
        public void Dispose ()
        {
            if (this.address != IntPtr.Zero)
            {
                Marshal.FreeHGlobal (this.address);
                this.address = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Formats each two-byte component as four hex digits, first byte first, and joins them
        /// with dots. For example, usLength 2 over the bytes 00 1A 02 F0 gives "001A.02F0". A
        /// usLength of 0 gives an empty string and reads no memory.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strAddr = new StringBuilder();
            for (int i = 0; i < usLength; i++)
            {
                if (i > 0) strAddr.Append(".");
                // Byte 2*i is the high-order half of component i, matching the order that the
                // PEERADDR constructor writes.
                strAddr.Append(Marshal.ReadByte(address, 2*i).ToString("X2"));
                strAddr.Append(Marshal.ReadByte(address, (2 * i) + 1).ToString("X2"));
            }
            return strAddr.ToString();
        }
    }

    //-------------------------------------------------------------------------

    [SecuritySafeCritical]
    internal struct PEERADDR : IDisposable
    {
        public int nAddressType;	// Art der Adresse: 0=absolut, 1=relativ ()
        public int nAddressOffset;	// Versatz von top-level (nur bei relativer VIP)
        public int nLength;	// Anzahl der Bytes
        /// <summary>
        /// Unmanaged buffer holding nLength components of two bytes each, filled by the constructor
        /// and freed by Dispose.
        /// </summary>
        public IntPtr pAddress;	// Zeiger auf Adresse (Länge immer dwLength)

        /// <summary>
        /// Builds a native absolute address from the dotted text of addr. Each dot-separated part
        /// is parsed as a hex UInt16 and written high byte first into two bytes of a new buffer.
        /// For example, "001A.02F0" gives nLength 2 and the bytes 00 1A 02 F0. An empty part, a
        /// non-hex part or a value above FFFF makes Parse throw.
        /// </summary>
        public PEERADDR(IDeviceAddress addr)
        {
            String[] byteStrings = addr.ToString().Split('.');
            // Set to zero before anything can throw, so the catch block can tell whether
            // AllocHGlobal succeeded.
            pAddress = IntPtr.Zero;
            try
            {
                nAddressType = AddressType.Absolute;
                nAddressOffset = 0;
                // nLength counts components, not bytes; the buffer size is twice this value.
                nLength = byteStrings.Length;
                // Two bytes per component, matching the two writes per loop pass.
                pAddress = Marshal.AllocHGlobal (byteStrings.Length * 2);
                int i = 0;
                foreach (String byteString in byteStrings)
                {
                    UInt16 us = UInt16.Parse (byteString, System.Globalization.NumberStyles.HexNumber);
                    Marshal.WriteByte (pAddress, i, (Byte)((us >> 8) & 0xff));
                    Marshal.WriteByte (pAddress, i + 1, (Byte)((us >> 0) & 0xff));
                    // Advances the write offset by one component.
                    i += 2;
                }
            }
            catch (Exception)
            {
                // On any failure the partly filled buffer is freed before rethrowing, so a failed
                // construction leaves no unmanaged memory behind.
                if (this.pAddress != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal (this.pAddress);
                    this.pAddress = IntPtr.Zero;
                }
                throw;
            }
        }

        /// <summary>
        /// Frees the address buffer and zeroes the pointer. Callers must dispose a constructed
        /// PEERADDR once the native call that uses it is done.
        /// </summary>
        public void Dispose ()
        {
            if (this.pAddress != IntPtr.Zero)
            {
                Marshal.FreeHGlobal (this.pAddress);
                this.pAddress = IntPtr.Zero;
            }
        }
    }

    //-------------------------------------------------------------------------

    [SecuritySafeCritical, SuppressUnmanagedCodeSecurity]
    internal class AddressType	// GWTPEERADDR.nAddressType
    {
        /// <summary>
        /// Values stored in PEERADDR.nAddressType. The constructor always uses Absolute.
        /// </summary>
        public static readonly int Absolute = 0;
        public static readonly int Relative = 1;
    }

    //-------------------------------------------------------------------------

    [SecuritySafeCritical]
    internal struct PDU
    {
        /// <summary>
        /// Unmanaged data buffer, freed by Dispose with Marshal.FreeHGlobal.
        /// </summary>
        public IntPtr data;	// Datenpuffer
        /// <summary>
        /// Number of valid bytes in data.
        /// </summary>
        public uint nCount; // Länge der Daten im Datenpuffer
        /// <summary>
        /// Frees the buffer and resets nCount to 0, but only when data is non-zero. A PDU with a
        /// zero pointer keeps whatever count it had.
        /// </summary>
        public void Dispose ()
        {
            if (this.data != IntPtr.Zero)
            {
                Marshal.FreeHGlobal (this.data);
                this.data = IntPtr.Zero;
                this.nCount = 0;
            }
        }
    }

    // Interface to native GWClient.dll methods
    [SecuritySafeCritical, SuppressUnmanagedCodeSecurity]
    internal abstract class GatewayClientDll
    {
        /// <summary>
        /// Signature that native code calls back for each communication driver during
        /// EnumCommDrivers. As with every delegate passed to native code, the instance must stay
        /// referenced for as long as the library may invoke it.
        /// </summary>
        public delegate void EnumCommDriversCallback (uint hDriver,
            [In] ref GUID pGuid,
            [In, MarshalAs (UnmanagedType.LPWStr)] string pstName,
            [In] ref PARAMDEFLIST pParams,
            byte bLast,
            int nMinPingInterval);

        /// <summary>
        /// Node callback used by BeginIncrementalResolveAllNodes and BeginIncrementalResolveName.
        /// Both addresses arrive by value as NODEADDR, and NODEADDR.ToString can format them.
        /// </summary>
        public delegate void NodeInfoCallback (UIntPtr dwUser,
            [In, MarshalAs (UnmanagedType.Struct)] NODEADDR addrTo,
            [In, MarshalAs (UnmanagedType.Struct)] NODEADDR addrParent,
            int nMaxChannels,
            uint dwTargetId,
            [In, MarshalAs (UnmanagedType.LPWStr)] string pstNodeName,
            [In, MarshalAs (UnmanagedType.LPWStr)] string pstTargetName);

        /// <summary>
        /// Extended node callback, adding target type, version, device name and vendor name. The
        /// ResolveAllNodes2, ResolveBlockDriverAddress and ResolveAddress calls use it.
        /// </summary>
        public delegate void NodeInfoCallback2 (UIntPtr dwUser,
            [In, MarshalAs (UnmanagedType.Struct)] NODEADDR addrTo,
            [In, MarshalAs (UnmanagedType.Struct)] NODEADDR addrParent,
            int nMaxChannels,
            uint dwTargetType,
            uint dwTargetId,
            uint dwTargetVersion,
            [In, MarshalAs (UnmanagedType.LPWStr)] string pstNodeName,
            [In, MarshalAs (UnmanagedType.LPWStr)] string pstDeviceName,
            [In, MarshalAs (UnmanagedType.LPWStr)] string pstVendorName);

        /// <summary>
        /// Node callback for the "3" family of resolve calls. It passes node details in a
        /// GWCLIENTNODEINFO struct by ref and adds a serial number as an ANSI string and an OEM
        /// data pointer with its length.
        /// </summary>
        public delegate void NodeInfoCallback3 (UIntPtr dwUser,
            [In, MarshalAs (UnmanagedType.Struct)] NODEADDR addrTo,
            [In, MarshalAs (UnmanagedType.Struct)] NODEADDR addrParent,
            ref GWCLIENTNODEINFO pGwClientNodeInfo,
            [In, MarshalAs (UnmanagedType.LPWStr)] string pstNodeName,
            [In, MarshalAs (UnmanagedType.LPWStr)] string pstDeviceName,
            [In, MarshalAs (UnmanagedType.LPWStr)] string pstVendorName,
            [In, MarshalAs (UnmanagedType.LPStr)] string pszSerialNumber,
            IntPtr pOemData,
            uint uiOemDataLength);

        /// <summary>
        /// Reports the native interface version as separate major and minor parts through the two
        /// out values.
        /// </summary>
        [DllImport ("GWClient.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void GetInterfaceVersion (out ushort wMajor, out ushort wMinor);

        [DllImport ("GWClient.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void EnumCommDrivers (EnumCommDriversCallback pfCallback);

        /// <summary>
        /// Native library setup. It returns an I4 result code rather than throwing, so callers must
        /// check it.
        /// </summary>
        [DllImport ("GWClient.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int MainClientInit ();

        /// <summary>
        /// Counterpart of MainClientInit. It also returns an I4 result code.
        /// </summary>
        [DllImport ("GWClient.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int MainClientExit ();

        /// <summary>
        /// Starts a gateway connection through driver hDriver. The PARAMETER array is passed as a C
        /// array, so nNumParams must match the number of elements supplied. Completion is finished
        /// with EndConnectToGateway on the same ASYNCRESULT.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginConnectToGateway (uint hDriver,
            int nNumParams,
            [In, MarshalAs (UnmanagedType.LPArray)] PARAMETER[] pParams,
            out uint phGateway,
            ref ASYNCRESULT pAsyncRes);

        /// <summary>
        /// Completes a connect started by BeginConnectToGateway and returns the gateway handle
        /// through phGateway.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int EndConnectToGateway (ref ASYNCRESULT pAsyncResult,
            ref uint phGateway);

        /// <summary>
        /// Synchronous disconnect of a gateway handle, with no ASYNCRESULT.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int DisconnectFromGateway (uint hGateway);

        /// <summary>
        /// Starts enumerating all nodes behind a gateway. pfCallback receives each node and dwUser
        /// goes along with the request. It is paired with EndIncrementalResolveAllNodes.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginIncrementalResolveAllNodes (uint hGateway,
            UIntPtr dwUser,
            NodeInfoCallback pfCallback,
            ref ASYNCRESULT pAsyncRes);

        /// <summary>
        /// Same as BeginIncrementalResolveAllNodes but with the extended NodeInfoCallback2
        /// signature. It ends with the same EndIncrementalResolveAllNodes.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginIncrementalResolveAllNodes2 (uint hGateway,
            UIntPtr dwUser,
            NodeInfoCallback2 pfCallback2,
            ref ASYNCRESULT pAsyncRes);

        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int EndIncrementalResolveAllNodes (ref ASYNCRESULT pAsyncResult);

        /// <summary>
        /// Looks up nodes by name, reporting matches through NodeInfoCallback. It is paired with
        /// EndIncrementalResolveName.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginIncrementalResolveName ([MarshalAs (UnmanagedType.LPWStr)] string stNodeName,
            uint hGateway,
            UIntPtr dwUser,
            NodeInfoCallback pfCallback,
            ref ASYNCRESULT pAsyncRes);

        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int EndIncrementalResolveName (ref ASYNCRESULT pAsyncResult);

        /// <summary>
        /// Opens a channel to a node given as NODEADDR with the given quality-of-service settings.
        /// Handle, communication buffer size and target byte order come back through the out
        /// parameters, and EndOpenChannel returns the same three values.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginOpenChannel (uint hGateway,
            [In, MarshalAs (UnmanagedType.Struct)] NODEADDR addrTo,
            [In, MarshalAs (UnmanagedType.Struct)] CHANNELQOS qosChannel,
            out uint phChannel,
            out uint pdwCommBufferSize,
            out byte pbyTargetByteOrder,
            ref ASYNCRESULT pAsyncRes);

        /// <summary>
        /// Variant of BeginOpenChannel that takes the address as PEERADDR, as built from a device
        /// address string by the PEERADDR constructor.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginOpenChannel2 (uint hGateway,
            [In, MarshalAs (UnmanagedType.Struct)] PEERADDR addrTo,
            [In, MarshalAs (UnmanagedType.Struct)] CHANNELQOS qosChannel,
            out uint phChannel,
            out uint pdwCommBufferSize,
            out byte pbyTargetByteOrder,
            ref ASYNCRESULT pAsyncRes);

        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int EndOpenChannel (ref ASYNCRESULT pAsyncRes,
            out uint phChannel,
            out uint pdwCommBufferSize,
            out byte pbyTargetByteOrder);

        /// <summary>
        /// Sends one request PDU, passed by value, on a channel. The response is written to the PDU
        /// passed by ref, and EndSendRequest finishes the call, also filling a response PDU.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginSendRequest (uint hGateway,
            uint hChannel,
            PDU pduRequest,
            ref PDU ppduResponse,
            ref ASYNCRESULT pAsyncRes);

        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int EndSendRequest (ref ASYNCRESULT pAsyncRes,
            ref PDU ppduResp);

        /// <summary>
        /// Queries progress of a pending request through the same ASYNCRESULT: a status word, a
        /// scaling factor, and completed versus total item counts.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int GetRequestStatus (ref ASYNCRESULT pAsyncRes,
            out ushort pwStatus,
            out byte pbyScalingFactor,
            out int pnItemsComplete,
            out int pnTotalItems);

        /// <summary>
        /// Starts closing a channel. It is finished with EndCloseChannel on the same ASYNCRESULT.
        /// </summary>
        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginCloseChannel (uint hGateway,
            uint hChannel,
            ref ASYNCRESULT pAsyncRes);

        [DllImport ("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs (UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int EndCloseChannel (ref ASYNCRESULT pAsyncRes);

        /// <summary>
        /// Resolves a node from a raw block driver address. byAddrBitLength gives the address
        /// length in bits, and byAddress is passed as an unsigned byte array. Results arrive
        /// through NodeInfoCallback2.
        /// </summary>
        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginResolveBlockDriverAddress(byte byBlkDrvType,
            byte byBlkDrvFlags,
            byte byAddrBitLength,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] byte[] byAddress,
            uint hGateway,
            UIntPtr dwUser,
            NodeInfoCallback2 pfCallback,
            ref ASYNCRESULT pAsyncRes);

        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int EndResolveBlockDriverAddress(ref ASYNCRESULT pAsyncResult);

        /// <summary>
        /// Resolves a node from a raw address whose component length is given separately. Results
        /// arrive through NodeInfoCallback2.
        /// </summary>
        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginResolveAddress(byte byAddrComponentLength,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] byte[] byAddress,
            uint hGateway,
            UIntPtr dwUser,
            NodeInfoCallback2 pfCallback,
            ref ASYNCRESULT pAsyncRes);

        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int EndResolveAddress(ref ASYNCRESULT pAsyncResult);

        /// <summary>
        /// Timed version of ResolveAllNodes using NodeInfoCallback3.
        /// AdjustIncrementalResolveAllNodesTimeout changes the remaining timeout of the same
        /// running request, identified by its ASYNCRESULT.
        /// </summary>
        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginIncrementalResolveAllNodes3(uint hGateway,
            uint dwTimeout,
            UIntPtr dwUser,
            NodeInfoCallback3 pfCallback3,
            ref ASYNCRESULT pAsyncRes);

        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int AdjustIncrementalResolveAllNodesTimeout(uint dwRemainingTimeout,
            ref ASYNCRESULT pAsyncRes);

        /// <summary>
        /// Timed name lookup using NodeInfoCallback3, with an int flag passed as
        /// nFinishWithFirstNode. Its timeout can be changed through
        /// AdjustIncrementalResolveNameTimeout.
        /// </summary>
        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginIncrementalResolveName3([MarshalAs(UnmanagedType.LPWStr)] string stNodeName,
            uint hGateway,
            uint dwTimeout,
            int nFinishWithFirstNode,
            UIntPtr dwUser,
            NodeInfoCallback3 pfCallback3,
            ref ASYNCRESULT pAsyncRes);

        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int AdjustIncrementalResolveNameTimeout(uint dwRemainingTimeout,
            ref ASYNCRESULT pAsyncRes);

        /// <summary>
        /// Timed version of BeginResolveBlockDriverAddress using NodeInfoCallback3. Its timeout can
        /// be changed through AdjustResolveBlockDriverAddressTimeout.
        /// </summary>
        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginResolveBlockDriverAddress3(byte byBlkDrvType,
            byte byBlkDrvFlags,
            byte byAddrBitLength,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] byte[] byAddress,
            uint hGateway,
            uint dwTimeout,
            UIntPtr dwUser,
            NodeInfoCallback3 pfCallback3,
            ref ASYNCRESULT pAsyncRes);

        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int AdjustResolveBlockDriverAddressTimeout(uint dwRemainingTimeout,
            ref ASYNCRESULT pAsyncRes);

        /// <summary>
        /// Timed version of BeginResolveAddress using NodeInfoCallback3. Its timeout can be changed
        /// through AdjustResolveAddressTimeout.
        /// </summary>
        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginResolveAddress3(byte byAddrComponentLength,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] byte[] byAddress,
            uint hGateway,
            uint dwTimeout,
            UIntPtr dwUser,
            NodeInfoCallback3 pfCallback3,
            ref ASYNCRESULT pAsyncRes);

        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int AdjustResolveAddressTimeout(uint dwRemainingTimeout,
            ref ASYNCRESULT pAsyncRes);

        /// <summary>
        /// Connect variant that adds a gateway inactivity timeout. Unlike BeginConnectToGateway,
        /// phGateway is ref rather than out, so the caller must initialize it before the call.
        /// </summary>
        [DllImport("GWClient.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int BeginConnectToGateway2 (uint hDriver,
            int nNumParams,
            [In, MarshalAs (UnmanagedType.LPArray)] PARAMETER[] pParams,
            uint ui32GwInactivityTimeout,
            ref uint phGateway,
            ref ASYNCRESULT pAsyncRes);
    }

    //-------------------------------------------------------------------------

    internal class Utils
    {
        public static readonly Guid GUID_DRIVERTCPIP =
            new Guid (0x1a8061b1, 0xcbef, 0x4374, 0x91, 0x0e, 0x34, 0x75, 0x8a, 0x8b, 0x91, 0x4c);
        /// <summary>
        /// All 32 bits set, as a uint.
        /// </summary>
        public static readonly uint INVALID_HANDLE = 0xffffffff;

        /// <summary>
        /// Static field initialized from constants declared below. Constants are compile-time
        /// values, so the order does not matter: 16384 - 344 gives 16040.
        /// </summary>
        public static int CMPOPENSSL_MAX_PAYLOAD_SIZE = CMPOPENSSL_MAX_RECORD_SIZE - CMPOPENSSL_MAX_HEADER_SIZE;
        public const int CRYPT_HEADER_SIZE = 24;
        public const int CMPOPENSSL_MAX_RECORD_SIZE = 16384;
        public const int CMPOPENSSL_MAX_HEADER_SIZE = 344;

        /// <summary>
        /// Every path throws, so callers must check for success before calling it. Loss of the
        /// gateway maps to GWNotConnectedException, channel invalid, timeout and closed codes map
        /// to DeviceNotConnectedException with customizable text, and network codes map to
        /// OnlineManagerException or GWNotConnectedException. TLS codes become
        /// TlsCommunicationException, and any other code becomes
        /// DeviceConnectionTerminatedException.
        /// </summary>
        [SecuritySafeCritical]
        internal static void ThrowResultException (ERROR errResult)
        {
            switch (errResult)
            {
                case ERROR.GWInvalidConn:
                    throw new GWNotConnectedException (Strings.ErrGwConnectionClosed);
                case ERROR.CHSChInvalid:
                case ERROR.CHSTimeout:
                case ERROR.CHSClosed:
                case ERROR.CHCChInvalid:
                case ERROR.CHCTimeout:
                case ERROR.CHCClosed:
                    // Client and server channel codes share one message, taken from
                    // GetCustomExceptionText so it can be customized.
                    throw new DeviceNotConnectedException (GetCustomExceptionText("ErrDeviceConnectionClosed"));
                case ERROR.CHSNumChannels:
                    throw new DeviceNoMoreChannelsException (Strings.ErrNumChannels);
                case ERROR.NetFailed:
                    throw new OnlineManagerException (Strings.ErrNetFailed);
                case ERROR.NetMsgSize:
                    throw new OnlineManagerException (Strings.ErrNetMsgSize);
                case ERROR.NetNoRoute:
                    throw new OnlineManagerException (Strings.ErrNetNoRoute);
                case ERROR.NetNotConnected:
                    throw new GWNotConnectedException (Strings.ErrNetNotConnected);
                case ERROR.NetPkgInvalid:
                    throw new OnlineManagerException (Strings.ErrNetInvalidPkg);
                case ERROR.NetTimeout:
                    throw new OnlineManagerException (Strings.ErrNetTimeout);
                case ERROR.NetProtocolid:
                    throw new OnlineManagerException (Strings.ErrNetProtocolID);
                case ERROR.CHSChecksum:
                case ERROR.CHCChecksum:
                    throw new DeviceConnectionTerminatedException (Strings.ErrConnectionClosedChecksum);
                case ERROR.CHSReqNotHandled:
                    throw new DeviceConnectionTerminatedException (Strings.ErrConnectionClosedInvalidSession);
                case ERROR.TLS_INTERNAL:
                case ERROR.TLS_RAND_NOT_INIT:
                case ERROR.TLS_IO_CONNECTION_CLOSED:
                case ERROR.TLS_IO_RETRY:
                case ERROR.TLS_IO_SYSTEM:
                case ERROR.TLS_CERT_INVALID:
                case ERROR.TLS_CERT_SELFSIGNED:
                case ERROR.TLS_CERT_EXPIRED:
                    // The enum member name is put into the message, so all TLS codes share one
                    // exception type but remain distinguishable.
                    throw new Core.Security.TlsCommunicationException (String.Format (Strings.ErrTls_GeneralError, Enum.GetName (typeof(ERROR), errResult)));
                default:
                    // A code with an ERROR member is formatted by name, since String.Format prints
                    // an enum as its name. A value cast from an int that has no member is reported
                    // by its number.
                    if (Enum.IsDefined (typeof (ERROR), (int)errResult))
                        throw new DeviceConnectionTerminatedException (String.Format (Strings.ErrCommunicationErrorByName, errResult));
                    throw new DeviceConnectionTerminatedException (String.Format (Strings.ErrCommunicationErrorByNumber, (int)errResult));
            }
        }

        /// <summary>
        /// Only the key "ErrDeviceConnectionClosed" can be customized. Its default text is replaced
        /// by the OEM setting OnlineManager/DeviceNotConnectedExceptionText when that setting
        /// exists and holds a string that is not null, empty or whitespace. Because of the "as
        /// string" cast, a non-string value also falls back to the default. Every other key is
        /// looked up in the Strings resources.
        /// </summary>
        internal static string GetCustomExceptionText(string stExceptionMessageKey)
        {
            if (stExceptionMessageKey == "ErrDeviceConnectionClosed")
            {
                string stErrorString = Strings.ErrDeviceConnectionClosed;
                if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineManager", "DeviceNotConnectedExceptionText"))
                {
                    String stExceptionText = APEnvironment.Engine.OEMCustomization.GetValue("OnlineManager", "DeviceNotConnectedExceptionText") as string;
                    if (!string.IsNullOrWhiteSpace(stExceptionText))
                    {
                        stErrorString = stExceptionText;
                    }
                }
                return stErrorString;
            }
            else
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stExceptionMessageKey);
            }
        }
    }

    //-------------------------------------------------------------------------

    internal abstract class AbstractAsyncResult : IAsyncResult
    {
        /// <summary>
        /// Native per-call state passed by ref to the Begin and End calls.
        /// </summary>
        internal ASYNCRESULT _nativeAsyncResult;

        private object _state;
        private System.Threading.ManualResetEvent _waitHandle;
        private AsyncCallback _callback;
        private bool _bCompletedSynchronously;
        private bool _bCompleted;

        internal AbstractAsyncResult (object state, AsyncCallback callback)
        {
            this._state = state;
            this._callback = callback;
        }

        public object AsyncState
        {
            get { return this._state; }
        }
        /// <summary>
        /// Creates the event lazily under the lock, starting signalled if the operation has already
        /// completed. IsCompleted takes the same lock, and Monitor locks are reentrant, so this
        /// does not deadlock. A completer must set IsCompleted before calling SetWaitHandle: in the
        /// other order, a handle created between the two steps would start unsignalled and never be
        /// set.
        /// </summary>
        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get
            {
                lock(this)
                {
                    if (this._waitHandle == null)
                        this._waitHandle = new System.Threading.ManualResetEvent (IsCompleted);
                    return this._waitHandle;
                }
            }
        }
        public bool CompletedSynchronously
        {
            get
            {
                lock (this)
                {
                    return this._bCompletedSynchronously;
                }
            }
            set
            {
                lock (this)
                {
                    this._bCompletedSynchronously = value;
                }
            }
        }
        public bool IsCompleted
        {
            get
            {
                lock (this)
                {
                    return this._bCompleted;
                }
            }
            set
            {
                lock (this)
                {
                    this._bCompleted = value;
                }
            }
        }
        /// <summary>
        /// Lets a completer see whether anyone has asked for a wait handle.
        /// </summary>
        internal bool HasWaitHandle
        {
            get
            {
                lock (this)
                {
                    return this._waitHandle != null;
                }
            }
        }
        /// <summary>
        /// Signals the event only if it has already been created. A handle created later starts
        /// signalled through IsCompleted instead.
        /// </summary>
        internal void SetWaitHandle ()
        {
            lock (this)
            {
                if (this._waitHandle != null)
                {
                    this._waitHandle.Set ();
                }
            }
        }
        internal AsyncCallback Callback
        {
            get
            {
                return this._callback;
            }
        }
    }

    //-------------------------------------------------------------------------

    [SecuritySafeCritical, SuppressUnmanagedCodeSecurity]
    internal class ConnectAsyncResult : IAsyncResult
    {
        /// <summary>
        /// Native per-call state for the connect Begin/End pair.
        /// </summary>
        internal ASYNCRESULT _nativeAsyncRes;

        private object _state;
        private System.Threading.ManualResetEvent _waitHandle;
        private bool _bCompletedSynchronously;

        private AsyncCallback _callback;
        private ERROR _nResult;
        private uint _hGateway;

        /// <summary>
        /// Result starts as ERROR.Failed, so IsCompleted reports true until Result is set to
        /// ERROR.Pending.
        /// </summary>
        internal ConnectAsyncResult (object state, AsyncCallback callback)
        {
            this._state = state;
            _nResult = ERROR.Failed;
            this._callback = callback;
            this._bCompletedSynchronously = false;
        }

        public object AsyncState
        {
            get { return this._state; }
        }
        /// <summary>
        /// Lazily created under the lock with its initial state taken from IsCompleted. Result must
        /// therefore be set to its final value before SetWaitHandle, so that a handle created in
        /// between starts signalled.
        /// </summary>
        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (this)
                {
                    if (this._waitHandle == null)
                        this._waitHandle = new System.Threading.ManualResetEvent(IsCompleted);
                    return this._waitHandle;
                }
            }
        }
        /// <summary>
        /// Unlike AbstractAsyncResult, this flag is read and written without the lock.
        /// </summary>
        public bool CompletedSynchronously
        {
            get { return this._bCompletedSynchronously; }
            set { this._bCompletedSynchronously = value; }
        }
        /// <summary>
        /// Derived from Result: false only while Result is ERROR.Pending.
        /// </summary>
        public bool IsCompleted
        {
            get { return this._nResult != ERROR.Pending; }
        }
        internal AsyncCallback Callback
        {
            get
            {
                return this._callback;
            }
        }
        internal ERROR Result
        {
            get { return this._nResult; }
            set { this._nResult = value; }
        }
        /// <summary>
        /// Carries the gateway handle reported by the native connect call.
        /// </summary>
        internal uint GatewayHandle
        {
            get { return this._hGateway; }
            set { this._hGateway = value; }
        }
        internal bool HasWaitHandle
        {
            get
            {
                lock (this)
                {
                    return this._waitHandle != null;
                }
            }
        }
        /// <summary>
        /// Signals only an event that already exists. A handle created later picks up completion
        /// through IsCompleted.
        /// </summary>
        internal void SetWaitHandle ()
        {
            lock (this)
            {
                if (this._waitHandle != null)
                {
                    this._waitHandle.Set ();
                }
            }
        }
    }

    //-------------------------------------------------------------------------

    internal class DisconnectAsyncResult : IAsyncResult
    {
        private object _state;

        internal DisconnectAsyncResult (object state)
        {
            this._state = state;
        }

        public object AsyncState
        {
            get { return this._state; }
        }
        /// <summary>
        /// There is never anything to wait for. Callers must test IsCompleted or
        /// CompletedSynchronously instead of asking for the handle, because asking throws
        /// InvalidOperationException.
        /// </summary>
        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get
            {
                throw new InvalidOperationException("Operation completed synchronously");
            }
        }
        /// <summary>
        /// Constant true, as the disconnect always finishes inside the call.
        /// </summary>
        public bool CompletedSynchronously
        {
            get { return true; }
        }
        public bool IsCompleted
        {
            get { return true; }
        }
    }

    //-------------------------------------------------------------------------
}
