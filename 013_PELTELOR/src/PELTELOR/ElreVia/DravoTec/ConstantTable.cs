/*
 * Collects 32-bit constants and emits them as a block of 4-byte words in the compiled code stream.
 * Add reuses an entry with the same value and area, and otherwise returns a new ConstantTableEntry
 * that records its byte offset inside the table. WriteCode, Disassemble and AddRelocations walk
 * the entries in insertion order, four bytes each, so the offsets Add hands out match the emitted
 * layout. The start address starts as an estimate based on the maximum PC-relative distance and
 * can be replaced through StartAddress.
 */
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;

namespace PELTELOR.ElreVia.DravoTec
{
	public class ConstantTable : 
		IxPICCompiledCodeEntry, 
		IRiscCompiledCodeEntry
	{
		private static readonly uint	uiMAX_PC_RELATIVE_DISTANCE 	= 0x3FFFF; // 2^18-1
		private static readonly uint	uiCONTANTSIZE				= 4;
		
		private uint					m_uiStartAddress = 0;
		private List<ConstantTableEntry>	m_alConstantTableEntries = new List<ConstantTableEntry>();
		
		public ConstantTable(uint uiCurrentAddress)
		{
			// Example: created at 0x1000, the table starts at 0x1000 + 0x3FFFF - 40 = 0x40FD7,
			// until StartAddress sets another value.
			m_uiStartAddress = uiCurrentAddress + uiMAX_PC_RELATIVE_DISTANCE - 40;
		}

		public bool IsInstruction()
		{
			return false;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			if (this.CodeSize == 0)
			{
				return;
			}
			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				bw.Write(cte.Constant);
			}
		}

		public uint CodeSize
		{
			get
			{
				// Three entries give 12 bytes; an empty table gives 0.
				uint uiSize = (uint)m_alConstantTableEntries.Count * uiCONTANTSIZE;

				if (uiSize == 0)
				{
					return 0;
				}
				return uiSize;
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
			if (CodeSize == 0)
				return true;

			sb.Append(";Begin constant table:\r\n");

			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				if (!cte.Disassemble(uiStartAddress, sb, BackEnd))
				{
					return false;
				}
				// Each entry's line shows its own address, four bytes after the previous one.
				uiStartAddress	+= uiCONTANTSIZE;
			}
			sb.Append(";End constant table\r\n");
			return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				// Only entries with an area of 0 or more get a relocation, placed at that word's
				// own offset. For example, with the table at offset 100, the second entry is
				// relocated at 104.
				if (cte.Relocate && cte.Area >= 0)
				{
					rl.AddRelocation(cte.Area, nCurrentOffset);
				}
				nCurrentOffset += (int)uiCONTANTSIZE;
			}
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		/// <summary>
		/// See documentation for IRiscCompiledCodeEntry.Breakpoint
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		
		/// <summary>
		/// A constant table holds no labels, so it never resolves one.
		/// </summary>
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}


		public ConstantTableEntry Add(uint uiConstant, int iArea, bool bSigned)
		{
			// This is a linear search on value and area together. On a match, the existing entry
			// is returned and the bSigned of this request is dropped.
			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				if (cte.Constant == uiConstant && cte.Area == iArea)
				{
					return cte;
				}
			}
			// The offset is taken before the add, so the third entry gets offset 8.
			uint uiOffset = (uint)(m_alConstantTableEntries.Count * uiCONTANTSIZE);
			ConstantTableEntry ctenew = new ConstantTableEntry(this, uiOffset, uiConstant, iArea, bSigned);
			
			m_alConstantTableEntries.Add(ctenew);

			return ctenew;
		}

		public uint StartAddress
		{
			get
			{
				return m_uiStartAddress;
			}
			set
			{
				m_uiStartAddress = value;
			}
		}

		/// <summary>
		/// This is the live list, so changes made through it alter CodeSize and the layout.
		/// </summary>
		public List<ConstantTableEntry> Entries
		{
			get
			{
				return m_alConstantTableEntries;
			}
		}

		public bool IsBranch()
		{
			return false;
		}
	}
}
