/*
 * Represents one word in a ConstantTable. It holds the value, the owning table, its byte offset
 * there (fixed at construction), a relocation area and a flag for signed printing. An area of -1
 * means no relocation, and any area of 0 or more makes Relocate true.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;

namespace PELTELOR.ElreVia.DravoTec
{
	public class ConstantTableEntry
	{
		private uint					m_uiConstant;
		private bool					m_bSigned;
		private int						m_iArea = -1;
		private ConstantTable			m_ct	= null;
		private readonly uint			m_uiConstantTableOffset;

		public ConstantTableEntry(
            ConstantTable ct, 
            uint uiConstantTableOffset, 
            uint uiConstant, 
            int iArea, 
            bool bSigned)
		{
			m_uiConstant = uiConstant;
			m_iArea = iArea;
			m_bSigned = bSigned;
			m_ct = ct;
			m_uiConstantTableOffset = uiConstantTableOffset;
		}

		public uint Constant
		{
			get
			{
				return m_uiConstant;
			}
			// A value changed here skips the duplicate check that ConstantTable.Add performs.
			set
			{
				m_uiConstant = value;
			}
		}
	
		public bool Relocate
		{
			get
			{
				return m_iArea >= 0;
			}
		}
		
		public int Area
		{
			get
			{
				return m_iArea;
			}
			set
			{
				m_iArea = value;
			}
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			// Both branches print the address and the raw hex. The signed branch reinterprets the
			// bits, so 0xFFFFFFFF shows as -1 instead of 4294967295.
			if (m_bSigned)
			{
				sb.AppendFormat(
                    "{0:X8}    {1:X8}:\t{2}\r\n", 
                    uiStartAddress, 
                    Constant,
                    ((int)m_uiConstant).ToString());
			}
			else
			{
				sb.AppendFormat(
                    "{0:X8}    {1:X8}:\t{2}\r\n", 
                    uiStartAddress, 
                    Constant,
					m_uiConstant.ToString());
			}
			return true;
		}

		public ConstantTable Table
		{
			get
			{
				return m_ct;
			}
		}
		
		public uint TableOffset
		{
			get
			{
				return m_uiConstantTableOffset;
			}
		}
	}
}
