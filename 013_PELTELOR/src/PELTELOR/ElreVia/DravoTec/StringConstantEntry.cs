/*
 * Stores a string literal embedded in code as raw bytes. One constructor encodes the text, adds
 * zero-filled terminator room and pads to a multiple of four. The other constructor takes prepared
 * bytes unchanged. Disassembly prints the source text as a comment, then the bytes as hex, four
 * bytes per line.
 */
using System;
using System.IO;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;

namespace PELTELOR.ElreVia.DravoTec
{
	internal class StringConstantEntry : 
		IxPICCompiledCodeEntry, 
		IRiscCompiledCodeEntry
	{
		private byte[] m_byConstant = null;
		private string m_st = null;
		
		public StringConstantEntry(string st, Encoding encoding)
		{
			m_st = st;
			byte[] stringBytes = encoding.GetBytes(st);
			int iSize = stringBytes.Length;
			// The extra bytes stay zero because new arrays are zero-filled: one byte for
			// Encoding.Default, two for any other encoding.
			if (encoding == Encoding.Default)
			{
				iSize += 1;
			}
			else
			{
				iSize += 2;
			}
			
			// Make size dividable by 4 
			if (iSize % 4 != 0)
			{
				// Example: "abc" under Encoding.Default gives 3 + 1 = 4 with no padding; "abcd"
				// gives 5, padded to 8.
				iSize += 4 - (iSize % 4);
			}

			m_byConstant = new byte[iSize];
			stringBytes.CopyTo(m_byConstant, 0);
		}

		public StringConstantEntry(string st, byte[] bytes)
		{
			m_st = st;
			// These bytes are used as given, with no terminator or padding added, so the length
			// need not be a multiple of four.
			m_byConstant = bytes;
		}


		#region IRiscCompiledCodeEntry Members

		public uint CodeSize
		{
			get
			{
				return (uint)m_byConstant.Length;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(m_byConstant);
		}

		public bool IsInstruction()
		{
			return false;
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
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(";Begin constant:\r\n");
			sb.Append(";" + m_st + "\r\n");
			string stLine;
			uint ui = uiStartAddress;
			string stBytes = string.Empty;
			int nByteCount = 0;
			for (int i = 0; i < m_byConstant.Length; i++)
			{
				stBytes += string.Format("{0:X2}", m_byConstant[i]);
				nByteCount++;
				if (nByteCount == 4)
				{
					stLine = string.Format("{0:X8}\t{1}\r\n", ui, stBytes);
					sb.Append(stLine);
					stBytes = string.Empty;
					ui += 4;
					nByteCount = 0;
				}
			}
			// A remainder of fewer than four bytes gets its own shorter line. This can only happen
			// with bytes supplied to the second constructor.
			if (stBytes.Length > 0)
			{
				stLine = string.Format("{0:X8}\t{1}\r\n", ui, stBytes);
				sb.Append(stLine);
			}
			// Unlike the opening lines, this marker ends without a line break.
			sb.Append(";End constant");
			return true;
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}
		#endregion

		public bool IsBranch()
		{
			return false;
		}
	}
}
