/*
 * Builds a dispatch table for the inclusive case range Start..End, with one 32-bit slot per value.
 * AddLabel puts a label in the slot for a value, and UseLabels passes every slot's label to the
 * compiled code. ResolveLabel later fills each matching slot with an offset. WriteCode emits the
 * slots as ints, and Disassemble prints each one with its target, which is the table's start
 * address plus the slot value.
 */
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DravoTec
{
	public class JumpTable : 
		IRiscJumpTable,
		IxPICCompiledCodeEntry, 
		IRiscCompiledCodeEntry
	{
		private long m_lStart = 0;
		private long m_lEnd = 0;
		private TypeClass m_tc;

		private string[] m_arLabels = null;
		private int[] m_arOffsets = null;

		public JumpTable(TypeClass tc, long lStart, long lEnd)
		{
			m_tc = tc;
			m_lStart = lStart;
			m_lEnd = lEnd;

			// The range is inclusive: Start 3 and End 7 give 5 slots. A slot never given a label
			// keeps a null label and offset 0.
			m_arLabels = new string[m_lEnd - m_lStart + 1];
			m_arOffsets = new int[m_lEnd - m_lStart + 1];
		}

		#region IRiscCompiledCodeEntry Members

		public bool IsInstruction()
		{
			return false;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			for (int i = 0; i < m_arOffsets.Length; i++)
			{
				bw.Write(m_arOffsets[i]);
			}
		}

		public uint CodeSize
		{
			get
			{
				return (uint)(this.Length * 4);
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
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
		
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			// The stored value is the table's own size plus the distance passed in. Every
			// slot with this label is set.
			uint uiCurrentOffset = this.CodeSize;
			bool bFound = false;
			for (int i = 0; i < m_arLabels.Length; i++)
			{
				if (m_arLabels[i] == stLabel)
				{
					// Example: a 5-slot table is 20 bytes, so a distance of 8 stores 28.
					m_arOffsets[i] = (int)(uiCurrentOffset + nDistance);
					bFound = true;
				}
			}
			return bFound;
		}
		#endregion

		public void AddLabel(string stLabel, long lValue)
		{
			// lValue must lie within Start..End, or the index falls outside the array and throws.
			// Example: with Start 3, value 5 uses slot 2.
			int i = (int)(lValue - m_lStart);
			m_arLabels[i] = stLabel;
		}

		public long Start
		{
			get
			{
				return m_lStart;
			}
		}

		public long End
		{
			get
			{
				return m_lEnd;
			}
		}

		public TypeClass TypeClass
		{
			get
			{
				return m_tc;
			}
		}

		public long Length
		{
			get
			{
				return m_lEnd - m_lStart + 1;
			}
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			string stLine = string.Format(";Begin jumptable: {0} - {1}", Start, End);
			sb.Append(stLine + System.Environment.NewLine);
			uint ui = uiStartAddress;
			for (int i = 0; i < this.CodeSize/4; i++)
			{
				// Example: a table at 0x100 holding 0x1C shows the target as 0x11C.
				sb.AppendFormat("{0:X8}\t{1:X8}\t(@{2:X8})\r\n", ui, m_arOffsets[i], uiStartAddress + m_arOffsets[i]);
				ui += 4;
			}
			sb.Append(";End jumptable" + System.Environment.NewLine);
			return true;
		}

		public void UseLabels(IRiscCompiledCode cc)
		{
			for (int i = 0; i < m_arLabels.Length; i++)
			{
				// Slots without AddLabel pass a null label here.
				cc.UseLabel(m_arLabels[i]);
			}
		}

		public bool IsBranch()
		{
			return false;
		}
	}
}
