/*
 * Defines a struct marshaled to native code with its fields in declared order.
 */
using System;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	#region Structs
	[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct COMMDRVINFO
	{
		public UInt32 hDriver;
		public GUID guid;
		/// <summary>
		/// Crosses the boundary as a pointer to a null-terminated UTF-16 string.
		/// </summary>
		[MarshalAs (UnmanagedType.LPWStr)]
		public String stName;
		public PARAMDEFLIST paramDefs;
	}
	#endregion
}
