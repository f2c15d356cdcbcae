/*
 * Represents one 32-bit machine word in the compiled code stream, optionally carrying a
 * breakpoint. It takes four bytes and writes the word as is. It disassembles through
 * xPICDisassembler, telling it whether a breakpoint is attached. By default the only breakpoint
 * successor is the following word; subclasses can override AddBreakpointSuccessors and IsBranch.
 */
using System.IO;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;

namespace PELTELOR.ElreVia.DravoTec
{
	public class InstructionEntry : 
		IxPICCompiledCodeEntry, 
		IRiscCompiledCodeEntry
	{
		/// <summary>
		/// Protected so subclasses can set the word in their own constructors.
		/// </summary>
		protected uint			m_uiInstruction;
		
		private IBreakpoint 	m_Breakpoint	= null;
		
		public InstructionEntry()
		{
		}
		
		public InstructionEntry(uint uiInstruction)
		{
			m_uiInstruction = uiInstruction;
		}
		
		#region IRiscCompiledCodeEntry Members

		public uint CodeSize
		{
			get
			{
				return sizeof(uint);
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(m_uiInstruction);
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
			// Example: an entry at offset 8 adds 12 as its successor.
			int nNextOffset = nCurrentOffset + (int)CodeSize;

			// Requires a breakpoint to be attached first, since Breakpoint is null until it is
			// set.
			Breakpoint.AddAssemblySuccessor(nNextOffset);
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			return xPICDisassembler.DisassembleInstruction(m_uiInstruction, uiStartAddress, (Breakpoint != null), sb);
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}
		#endregion

		public uint uiInstruction
		{
			get
			{
				return m_uiInstruction;
			}
			set
			{
				m_uiInstruction = value;
			}
		}

		public virtual bool IsBranch()
		{
			return false;
		}
	}
}
