using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using Enum = System.Enum;
using PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader;

namespace PELTELOR.ElreVia.OnlineManager
{
	public partial class OnlineApplication : IOnlineApplication22
	{
		private static readonly Version RTS_VERSION_3550 = new Version(3, 5, 5, 0);

		#region IOnlineApplication22 Members

		/// <summary>
		/// Gets the offset in the communication area for the start of the specified area.
		/// </summary>
		/// <param name="pointerSize">The size of the address in bytes.</param>
		/// <param name="areaIndex">The index of the area.</param>
		/// <returns>The starting address of the area</returns>
		public ulong GetAreaStartAddress(int pointerSize, int areaIndex)
		{
			// A new loader is made on every call, so each read goes to the controller with nothing
			// cached here.
			AreaDataLoader arealoader = new AreaDataLoader(this, pointerSize, areaIndex);
			return arealoader.ReadAreaAddress(areaIndex);
		}

		/// <summary>
		/// Reads the bytes from the area.
		/// </summary>
		/// <param name="pointerSize">The size of the address in bytes.</param>
		/// <param name="areaIndex">The index of the area.</param>
		/// <param name="offset">bytes relative to the start of the area.</param>
		/// <param name="size">Number of bytes to read.</param>
		/// <param name="sizeRead">returns number of read bytes.</param>
		/// <returns>The bytes read from the area.</returns>
		public byte[] ReadFromArea(int pointerSize, int areaIndex, int offset, int size, out int sizeRead)
		{
			AreaDataLoader arealoader = new AreaDataLoader(this, pointerSize, areaIndex);
			// sizeRead may be less than size; callers must use it, not the array length they asked
			// for.
			return arealoader.ReadArea(offset, size, out sizeRead);
		}

		#endregion // IOnlineApplication22

		/// <summary>
		/// Class representing one entry in the external function flat sequence
		/// </summary>
		internal class ExtFunctionReferenceTableEntry
		{
			private string _stFuncName;
			private int _iOffsetFuncPointer;

			/// <summary>
			/// Ctor for one table entry
			/// </summary>
			/// <param name="stFuncName">Name of function</param>
			/// <param name="iOffsetFuncPointerTable">Offset in area of function refrence table of the entry</param>
			public ExtFunctionReferenceTableEntry(string stFuncName, int iOffsetFuncPointerTable)
			{
				_stFuncName = stFuncName;
				_iOffsetFuncPointer = iOffsetFuncPointerTable;
			}

			/// <summary>
			/// Name of the function
			/// </summary>
			public string FuncName
			{
				get {return _stFuncName;}
				set {_stFuncName = value;}
			}

			/// <summary>
			/// Offset in area of function refrence table of the entry
			/// </summary>
			public int OffsetFuncPointer
			{
				get {return _iOffsetFuncPointer;}
				set {_iOffsetFuncPointer = value;}
			}
		}

		#region " IBreakOnFlowCapability "

		/// <summary>
		/// This is a mutable struct, but the flow list is a reference, so adding to _lflows of a
		/// copy made by foreach still updates the stored entry.
		/// </summary>
		private struct BreakpointFlows
		{
			public IBreakpoint _bp;
			public ICompiledPOU _cpou;
			public string _stInstancePath;
			public LList<KeyValuePair<IMonitoringExpression, bool>> _lflows;
			public bool IsFirstBreakpoint()
			{
				// First is matched by offset only, so any breakpoint on the same offset counts as
				// first.
				if (_cpou.BreakpointList != null && _cpou.BreakpointList is IBreakpointList2 && (_cpou.BreakpointList as IBreakpointList2).First != null && (_cpou.BreakpointList as IBreakpointList2).First.Offset == _bp.Offset)
				{
					return true;
				}
				return false;
			}
			public bool IsLastBreakpoint()
			{
				// Index 0 is taken as the last breakpoint, so the list is expected in reverse
				// order.
				if (_cpou.BreakpointList != null && _cpou.BreakpointList is IBreakpointList2 && (_cpou.BreakpointList as IBreakpointList2).Count > 0 && (_cpou.BreakpointList as IBreakpointList2)[0].Offset == _bp.Offset)
				{
					return true;
				}
				return false;
			}
		}
		private class InstancePathPOU
		{
			private string _stInstancePath;
			private ICompiledPOU _cpou;
			internal InstancePathPOU(string stInstancePath, ICompiledPOU cpou)
			{
				_stInstancePath = stInstancePath;
				_cpou = cpou;
			}
			internal string InstancePath
			{
				get { return _stInstancePath; }
			}
			internal ICompiledPOU POU
			{
				get { return _cpou; }
			}
			/// <summary>
			/// Instance paths are compared without regard to case, and GetHashCode uses the
			/// matching case-insensitive string hash, so paths that differ only in case hash alike.
			/// </summary>
			public override bool Equals(object obj)
			{
				InstancePathPOU other = obj as InstancePathPOU;
				if (other == null)
				{
					return false;
				}
				return string.Equals(other._stInstancePath, _stInstancePath, StringComparison.InvariantCultureIgnoreCase) && other._cpou.SignatureId == _cpou.SignatureId;
			}
			public override int GetHashCode()
			{
				return StringComparer.InvariantCultureIgnoreCase.GetHashCode(_stInstancePath) ^ _cpou.SignatureId.GetHashCode();
			}
		}


		#endregion
	}
}
