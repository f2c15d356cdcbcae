// The parameter definitions of a driver of the gateway's native client library: each
// parameter's id, type, name and default value.
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	[StructLayout(LayoutKind.Sequential)]
	public struct PARAMDEFLIST
	{
		public int nNumParams;	// number of definitions
		public IntPtr pParamDefs;	// PARAMDEF[nNumParams]

		/// <summary>The definition at the index.</summary>
		public PARAMDEF this[int i]
		{
			get { return (PARAMDEF)Marshal.PtrToStructure(pParamDefs + i * Marshal.SizeOf(typeof(PARAMDEF)), typeof(PARAMDEF)); }
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PARAMDEF
	{
		/// <summary>A parameter of type TYPE_STRING points at a string of UTF-16 characters, TYPE_DWORD at a 32-bit value.</summary>
		public const uint TYPE_STRING = 1;
		public const uint TYPE_DWORD = 2;

		public uint dwParamId;
		public uint dwType;
		public IntPtr pszName;	// UTF-16
		public IntPtr pDefault;

		public string Name
		{
			get { return Marshal.PtrToStringUni(pszName); }
		}

		public object DefaultValue
		{
			get { return dwType == TYPE_STRING ? Marshal.PtrToStringUni(pDefault) : (uint)Marshal.ReadInt32(pDefault); }
		}
	}
}
