/*
 * Groups several InstructionEntry words into one code entry whose size is the sum of its parts.
 * Writing and disassembly go through the parts in the order Add received them, moving the address
 * forward by each part's size. A breakpoint set on the group is also stored on its first part.
 * Breakpoint flow continues only at the word after the whole group, not between the parts.
 */
using System.IO;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;

namespace PELTELOR.ElreVia.DravoTec
{
	public class MultipleInstructionEntry : 
		IxPICCompiledCodeEntry, 
		IRiscCompiledCodeEntry
	{
		private IBreakpoint 	m_Breakpoint	= null;
		private List<InstructionEntry>		m_alInstructions	= new List<InstructionEntry>();
		
		public MultipleInstructionEntry()
		{
		}
		
		#region IRiscCompiledCodeEntry Members

		public uint CodeSize
		{
			get
			{
				uint s = 0;
				foreach (InstructionEntry ie in m_alInstructions)
				{
					s += ie.CodeSize;
				}
				return s;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach (InstructionEntry ie in m_alInstructions)
			{
				ie.WriteCode(bw, BackEnd);
			}
		}

		public bool IsInstruction()
		{
			return true;
		}

		/// <summary>
		/// See documentation for IRiscCompiledCodeEntry.Breakpoint
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get
			{
				return m_Breakpoint;
			}
			set
			{
				// At least one Add must come before this setter, or indexing the empty list
				// throws.
				m_alInstructions[0].Breakpoint = value;
				m_Breakpoint = value;
			}
		}
		

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			// Example: a group of three words at offset 16 gives 28 as the successor. Like
			// InstructionEntry, this needs a breakpoint set first.
			int nNextOffset = nCurrentOffset + (int)CodeSize;
			Breakpoint.AddAssemblySuccessor(nNextOffset);
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			bool bRet = true;
			foreach (InstructionEntry ie in m_alInstructions)
			{
				// The call comes before && so every part is printed even after a failure. The
				// result is false if any part failed.
				bRet = ie.Disassemble(uiStartAddress, sb, BackEnd) && bRet;
				uiStartAddress += ie.CodeSize;
			}
			
			return bRet;
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}
		#endregion

		public void Add(InstructionEntry ie)
		{
			m_alInstructions.Add(ie);
		}

		public bool IsBranch()
		{
			return false;
		}
	}
}
