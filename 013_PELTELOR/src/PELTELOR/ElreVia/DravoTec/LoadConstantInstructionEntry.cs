/*
 * Extends InstructionEntry with a link to a ConstantTableEntry, set through Constant after
 * construction and null until then. Size, output and disassembly are inherited unchanged.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DravoTec
{
	public class LoadConstantInstructionEntry : InstructionEntry
	{
		private ConstantTableEntry	m_cteConstant = null;
		
		public LoadConstantInstructionEntry(uint uiInstruction)
		{
			m_uiInstruction = uiInstruction;
		}

		public ConstantTableEntry Constant
		{
			get
			{
				return m_cteConstant;
			}
			set
			{
				m_cteConstant = value;
			}
		}

		public override bool IsBranch()
		{
			return false;
		}
	}
}
