using System.Collections;
using System.IO;
using System.Resources;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// 'DisassemblyFile': This class dumps POU code in text-mode. The POU Code has to be compiled in the
	/// CompileContext and the POU and the CompileContext containing the CompiledPOU is passed to the constructor.
	/// </summary>
	public class DisassemblyFile 
	{
		#region constructors  ( ~(CompileContext) )
		static DisassemblyFile()
		{
		}

		public DisassemblyFile(ICompileContext13 comcon)
		{
			_comcon = comcon;
		}
		#endregion

		#region private methods ( MakeKey, GetSortedPOUs, Dump )
		/// <summary>
		/// The key packs the area into the bits above the 32-bit offset, so sorting by key orders
		/// POUs by area and then by offset. This assumes Int64Union lays out m_int0 and m_ushort2
		/// that way.
		/// </summary>
		private static ulong MakeKey (ICompiledPOU cpou)
		{
			if (cpou.CompiledCode != null && cpou.CompiledCode.Location != null)
			{
				// s_union is static and shared, so MakeKey is not reentrant across threads.
				s_union.m_ulong = 0;
				s_union.m_int0 = (int) cpou.CompiledCode.Location.Offset;
				s_union.m_ushort2 = (ushort) cpou.CompiledCode.Location.Area;
				return s_union.m_ulong;
			}
			return 0;
		}

		// Get a sorted pou list
		private SortedList GetSortedPOUs ()
		{
			SortedList sl = new SortedList ();
			foreach (ISignature sig in _comcon.AllSignatures)
			{
				//Add the POU if possible only to sorted list so we have all memory-information for the disassembly file
				ICompiledPOU cpou = _comcon.GetCompiledPOUById(sig.Id);
				if (cpou != null && cpou.CompiledCode != null && cpou.CompiledCode.Location != null)
					sl.Add (MakeKey (cpou), cpou);

				//look for actions
				foreach (ISignature ssig in sig.SubSignatures)
				{
					//Add the POU if possible only to sorted list so we have all memory-information for the disassembly file
					ICompiledPOU cpouSub = _comcon.GetCompiledPOUById(ssig.Id);
					if (cpouSub != null && cpouSub.CompiledCode != null && cpouSub.CompiledCode.Location != null)
						sl.Add (MakeKey (cpouSub), cpouSub);
				}
			}
			return sl;
		}

		// Dump compiled POUs into the file
		public void Dump(StreamWriter sw)
		{
			//define variables
			string stAsm = string.Empty;

            //Get POU's in memory order
            foreach (ICompiledPOU cpou in this.GetSortedPOUs().Values)
            {
                // POUs are written in memory order, with each disassembly followed by a blank
                // line.
                stAsm = _comcon.GetDisassembly(cpou);
                sw.Write(stAsm);
                sw.WriteLine("");
                sw.WriteLine("");
            }
		}

		#endregion

		#region variables  ( s_union, _comcon, _stApplicationName )
		private static Int64Union s_union;
		private ICompileContext13 _comcon;
		private string _stApplicationName = string.Empty;
		#endregion
	}
}
