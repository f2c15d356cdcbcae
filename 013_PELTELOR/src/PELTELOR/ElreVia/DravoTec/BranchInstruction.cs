using System.IO;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;

namespace PELTELOR.ElreVia.DravoTec
{
	/// <summary>
	/// A jump whose machine word stays empty until ResolveLabel supplies the distance to its
	/// target.
	/// </summary>
	public class BranchInstruction : 
		IxPICCompiledCodeEntry, 
		IRiscCompiledCodeEntry
	{
		/// <summary>
		/// Until resolution the distance stays int.MaxValue, so successors computed earlier would
		/// be meaningless.
		/// </summary>
		private CONDITION_FLAG		m_cf = CONDITION_FLAG.never;
		private int					m_nDistance = int.MaxValue;
		private InstructionEntry	m_ieInstruction	= new InstructionEntry();
		
		public BranchInstruction(CONDITION_FLAG cf)
		{
			m_cf = cf;
		}

		#region IRiscCompiledCodeEntry Members

		public bool IsInstruction()
		{
			return true;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			m_ieInstruction.WriteCode(bw, BackEnd);
		}

		public uint CodeSize
		{
			get
			{
				return m_ieInstruction.CodeSize;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			return m_ieInstruction.Disassemble(uiStartAddress, sb, BackEnd);
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			// A conditional branch can also fall through to the next word; an unconditional one,
			// CONDITION_FLAG.always, only reaches the target.
			if (IsConditional())
			{
				Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
			}
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + m_nDistance);
		}

		/// <summary>
		/// See documentation for IRiscCompiledCodeEntry.Breakpoint
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get
			{
				return m_ieInstruction.Breakpoint;
			}
			set
			{
				m_ieInstruction.Breakpoint = value;
			}
		}
		
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			BackEnd.Assert(nDistance != int.MaxValue, "Invalid jump distance");
			// The stored distance is 4 more than the one passed in, and the same value feeds both
			// MakeJump and the breakpoint successor, e.g. 16 becomes 20.
			m_nDistance = nDistance + 4;
			// Assumes the back end is a DravoTec; any other type gives null here and the next line
			// throws.
			DravoTec CP = BackEnd as DravoTec;
			m_ieInstruction.uiInstruction = CP.MakeJump(m_cf, m_nDistance);
			return true;
		}
		#endregion
		
		private bool IsConditional()
		{
			return m_cf != CONDITION_FLAG.always;
		}

		public bool IsBranch()
		{
			return true;
		}
	}
}
