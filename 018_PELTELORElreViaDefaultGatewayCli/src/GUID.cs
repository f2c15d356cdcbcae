// The layout of a GUID as the gateway's native client library hands it over.
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	[StructLayout(LayoutKind.Sequential)]
	public struct GUID
	{
		public uint Data1;
		public ushort Data2;
		public ushort Data3;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] Data4;

		public Guid ToGuid()
		{
			return new Guid(Data1, Data2, Data3, Data4[0], Data4[1], Data4[2], Data4[3], Data4[4], Data4[5], Data4[6], Data4[7]);
		}
	}
}
